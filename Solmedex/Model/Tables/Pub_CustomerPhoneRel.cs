/*
 * Holds one phone number of a customer with its type ref and caption; the Sms, Telegram and
 * Whatsapp bools are independent flags, all false by default.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_CustomerPhoneRel
    {
        public long CustomerPhoneRel_ID { get; set; }
        public long CustomerPhoneRel_Customer_Ref { get; set; }
        public long CustomerPhoneRel_PhoneType_Ref { get; set; }
        public string CustomerPhoneRel_PhoneCaption { get; set; }
        public string CustomerPhoneRel_Phone { get; set; }
        public bool CustomerPhoneRel_Sms { get; set; }
        public bool CustomerPhoneRel_Telegram { get; set; }
        public bool CustomerPhoneRel_Whatsapp { get; set; }
    }
}
