/*
 * Holds one charge type's ID with its Name and LName labels.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_ChargeType
    {
        public long ChargeType_ID { get; set; }
        public string ChargeType_Name { get; set; }
        public string ChargeType_LName { get; set; }
    }
}
