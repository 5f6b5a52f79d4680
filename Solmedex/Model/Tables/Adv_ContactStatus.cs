/*
 * Plain property bag for one contact status. It holds a company reference, an optional branch
 * reference that is null when unset, a name, a short type code, and archive and SMS settings, with
 * no logic attached.
 */
namespace Solmedex.Model.Tables
{
    public class Adv_ContactStatus
    {
        public long ContactStatus_ID { get; set; }
        public long ContactStatus_Company_Ref { get; set; }
        public long? ContactStatus_Branch_Ref { get; set; }
        public string ContactStatus_Name { get; set; }
        public short ContactStatus_Type { get; set; }
        public bool ContactStatus_Archive { get; set; }
        public bool ContactStatus_Sms { get; set; }
        public string ContactStatus_SmsText { get; set; }
    }
}
