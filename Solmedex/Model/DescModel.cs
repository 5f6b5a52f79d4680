/*
 * Pairs a numeric Id with a Description text.
 */
namespace Solmedex.Model
{
    public class DescModel
    {
        public long Id { get; set; }
        public string Description { get; set; }
    }
}
