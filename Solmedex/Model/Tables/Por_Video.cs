/*
 * Holds one video's file reference, Title/LTitle and Description/LDescription pairs and an active
 * flag, under a required company ID and an optional branch ID.
 */
namespace Solmedex.Model.Tables
{
    public class Por_Video
    {
        public long Video_ID { get; set; }
        public long Video_Company_Ref { get; set; }
        public long? Video_Branch_Ref { get; set; }
        public string Video_Title { get; set; }
        public string Video_LTitle { get; set; }
        public string Video_File { get; set; }
        public string Video_Description { get; set; }
        public string Video_LDescription { get; set; }
        public bool Video_Active { get; set; }
    }
}
