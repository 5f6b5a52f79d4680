/*
 * One message header and body with the sender's Guid user id, a file count and the sender's names.
 * Both the user and the customer name pairs are present, and nothing here chooses between them.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Pub_Message
    {
        public long Message_ID { get; set; }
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
    }
}
