/*
 * One recipient of a message, identified by a Guid user id and holding both user and customer name
 * pairs.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Pub_MessageRecipient
    {
        public long MessageRecipient_ID { get; set; }
        public long MessageRecipient_Message_Ref { get; set; }
        public Guid MessageRecipient_UserID { get; set; }
        public string User_FName { get; set; }
        public string User_LName { get; set; }
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }

        /// <summary>
        /// Joins all four names with single spaces and trims only the ends, and null parts
        /// concatenate as empty strings. With only the customer names "X" and "Y" set, the raw "  X
        /// Y" becomes "X Y"; a gap from a missing middle name stays as a double space inside.
        /// </summary>
        public string Recipient_FullName => (User_FName + " " + User_LName + " " + Customer_FName + " " + Customer_LName).Trim();
    }
}
