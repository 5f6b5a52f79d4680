/*
 * Holds one attachment type's name, two For flags and three Force flags, all independent bools. A
 * Force flag can be true while its matching For flag is false, and ForceForTeacher has no For
 * counterpart.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_AttachmentType
    {
        public long AttachmentType_ID { get; set; }
        public long AttachmentType_Company_Ref { get; set; }
        public string AttachmentType_Name { get; set; }
        public bool AttachmentType_ForStudent { get; set; }
        public bool AttachmentType_ForPersonnel { get; set; }
        public bool AttachmentType_ForceForStudent { get; set; }
        public bool AttachmentType_ForceForPersonnel { get; set; }
        public bool AttachmentType_ForceForTeacher { get; set; }
    }
}
