/*
 * Describes one message template for a type and a branch: its text, separate on/off flags for SMS
 * and for messages, phone types held as a single string, and the type and branch names alongside.
 */
namespace Solmedex.Model.Views
{
    public class SmsTemplate
    {
        public long Template_ID { get; set; }
        public long Template_Type_Ref { get; set; }
        public long Template_Branch_Ref { get; set; }
        public string Template_Text { get; set; }
        public bool Template_SmsEnabled { get; set; }
        public bool Template_MessageEnabled { get; set; }
        public string Template_PhoneTypes { get; set; }
        public string Type_Name { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }

        public SmsTemplate()
        {
        }
    }
}
