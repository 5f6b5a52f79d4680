/*
 * Pairs a byte ID, limited to 0 through 255, with a Name.
 */
namespace Solmedex.Model
{
    public class StaticPickerModel
    {
        public byte ID { get; set; }
        public string Name { get; set; }
    }
}
