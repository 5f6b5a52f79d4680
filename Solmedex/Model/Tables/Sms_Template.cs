/*
 * Template row per type and branch, with the template text, separate SMS and message enable flags,
 * and phone types held in one string.
 */
namespace Solmedex.Model.Tables
{
    public class Sms_Template
    {
        public long Template_ID { get; set; }
        public long Template_Type_Ref { get; set; }
        public long Template_Branch_Ref { get; set; }
        public string Template_Text { get; set; }
        public bool Template_SmsEnabled { get; set; }
        public bool Template_MessageEnabled { get; set; }
        public string Template_PhoneTypes { get; set; }
    }
}
