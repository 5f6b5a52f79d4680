/*
 * Holds one notification's title, text, expiry date and audience flags under a required company ID
 * and an optional branch ID.
 */
namespace Solmedex.Model.Tables
{
    using System;

    public class Por_Notification
    {
        public long Notification_ID { get; set; }
        public long Notification_Company_Ref { get; set; }
        public long? Notification_Branch_Ref { get; set; }
        public string Notification_Title { get; set; }
        public string Notification_Text { get; set; }
        public DateTime Notification_Expire { get; set; }
        public bool Notification_Student { get; set; }
        public bool Notification_Teacher { get; set; }
        /// <summary>
        /// Always and Expire are independent fields, and nothing here makes one override the other.
        /// Expire reads DateTime.MinValue until set.
        /// </summary>
        public bool Notification_Always { get; set; }
        public bool Notification_Website { get; set; }
        public bool Notification_ShowTimer { get; set; }
    }
}
