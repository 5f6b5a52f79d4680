/*
 * Field row with a type id, title, hard code, name and sample text; data only.
 */
namespace Solmedex.Model.Tables
{
    public class Sms_Field
    {
        public long Field_ID { get; set; }
        public long Field_Type_Ref { get; set; }
        public string Field_Title { get; set; }
        public string Field_HardCode { get; set; }
        public string Field_Name { get; set; }
        public string Field_Sample { get; set; }
    }
}
