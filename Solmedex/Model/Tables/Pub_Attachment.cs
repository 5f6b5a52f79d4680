/*
 * Holds one file name linked by required IDs to an attachment type and a customer.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_Attachment
    {
        public long Attachment_ID { get; set; }
        public long Attachment_AttachmentType_Ref { get; set; }
        public long Attachment_Customer_Ref { get; set; }
        public string Attachment_FileName { get; set; }
    }
}
