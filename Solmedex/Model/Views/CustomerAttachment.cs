/*
 * Describes one attachment of a customer, with its file name and type reference, joined with the
 * attachment type's name.
 */
namespace Solmedex.Model.Views
{
    public class CustomerAttachment
    {
        public long Attachment_ID { get; set; }
        public long Attachment_AttachmentType_Ref { get; set; }
        public long Attachment_Customer_Ref { get; set; }
        public string Attachment_FileName { get; set; }

        public string AttachmentType_Name { get; set; }
    }
}
