/*
 * One playback entry: a type string, its URL and an integer length.
 */
namespace Solmedex.Model
{
    public class Format
    {
        public string Type { get; set; }
        public string Url { get; set; }
        public int Length { get; set; }
    }
}
