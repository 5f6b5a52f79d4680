/*
 * Type row with only an id and a name.
 */
namespace Solmedex.Model.Tables
{
    public class Sms_Type
    {
        public long Type_ID { get; set; }
        public string Type_Name { get; set; }
    }
}
