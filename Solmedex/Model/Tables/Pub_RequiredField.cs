/*
 * Marks one field as required for a company, holding a byte type code and the field name as a
 * string.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_RequiredField
    {
        public long RequiredField_ID { get; set; }
        public long RequiredField_Company_Ref { get; set; }
        public byte RequiredField_Type { get; set; }
        public string RequiredField_Field { get; set; }
    }
}
