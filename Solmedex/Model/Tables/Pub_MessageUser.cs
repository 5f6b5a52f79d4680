/*
 * Represents one message as it sits in a user's folder. It holds the per-user state (a folder
 * byte, read and trash flags, and optional reply, class and user refs) with message and name
 * columns stored flat beside it. The computed properties derive display values from these fields
 * on each read and store nothing. Message_AllRecipients and ShowRecipient are plain settable
 * values.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Pub_MessageUser
    {
        public long MessageUser_ID { get; set; }
        public long MessageUser_Company_Ref { get; set; }
        public Nullable<long> MessageUser_Branch_Ref { get; set; }
        public long MessageUser_Message_Ref { get; set; }
        public Nullable<Guid> MessageUser_UserID { get; set; }
        public Nullable<long> MessageUser_Class_Ref { get; set; }
        public Nullable<long> MessageUser_ReplyTo { get; set; }
        public byte MessageUser_Folder { get; set; }
        public bool MessageUser_IsRead { get; set; }
        public bool MessageUser_Trash { get; set; }

        // From Message Table

        public long Message_Company_Ref { get; set; }
        public Guid Message_UserID { get; set; }
        public string Message_Subject { get; set; }
        public DateTime Message_Date { get; set; }
        public string Message_Body { get; set; }
        public int Message_FileCount { get; set; }

        public string SenderUser_FName { get; set; }
        public string SenderUser_LName { get; set; }
        public string SenderCustomer_FName { get; set; }
        public string SenderCustomer_LName { get; set; }

        public string RecipientUser_FName { get; set; }
        public string RecipientUser_LName { get; set; }
        public string RecipientCustomer_FName { get; set; }
        public string RecipientCustomer_LName { get; set; }

        // UI Handle
        public bool FooterIsVisible => this.Message_FileCount == 0;
        /// <summary>
        /// FooterIsVisible and HasAttachment are opposites for any count of 0 or more; a negative
        /// count makes both false.
        /// </summary>
        public bool HasAttachment => this.Message_FileCount > 0;
        /// <summary>
        /// Like Pub_MessageRecipient.Recipient_FullName, each full name joins four parts with
        /// spaces and trims the ends, so null parts vanish at the edges but leave double spaces
        /// inside.
        /// </summary>
        public string Sender_FullName => (SenderUser_FName + " " + SenderUser_LName + " " + SenderCustomer_FName + " " + SenderCustomer_LName).Trim();
        public string Recipient_FullName => (RecipientUser_FName + " " + RecipientUser_LName + " " + RecipientCustomer_FName + " " + RecipientCustomer_LName).Trim();
        /// <summary>
        /// Formats the time on a 24-hour clock, for example 14:05; an unset date gives 00:00.
        /// </summary>
        public string Message_Time => this.Message_Date.ToString("HH:mm");
        public string Message_FontColor
        {
            get
            {
                // An unread message returns "Black" and a read one "Gray", both as plain colour
                // name strings.
                if(this.MessageUser_IsRead == false)
                {
                    return "Black";
                }
                else
                {
                    return "Gray";
                }
            }
        }
        public string Message_AllRecipients { get; set; }
        public bool ShowRecipient { get; set; }
    }
}
