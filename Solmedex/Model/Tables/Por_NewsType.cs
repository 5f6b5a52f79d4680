/*
 * Holds one news type's ID with its Name and LName labels.
 */
namespace Solmedex.Model.Tables
{
    public class Por_NewsType
    {
        public long NewsType_ID { get; set; }
        public string NewsType_Name { get; set; }
        public string NewsType_LName { get; set; }
    }
}
