/*
 * Online class row for a class reference. The server reference is nullable, type and status are
 * integer codes, and the room id, title, name, URL and description are text.
 */
namespace Solmedex.Model.Tables
{
    public class Edu_OnlineClass
    {
        public long OnlineClass_ID { get; set; }
        public long OnlineClass_Class_Ref { get; set; }
        public long? OnlineClass_OnlineServer_Ref { get; set; }
        public int OnlineClass_Type { get; set; }
        public int OnlineClass_Status { get; set; }
        public string OnlineClass_Room_ID { get; set; }
        public string OnlineClass_Title { get; set; }
        public string OnlineClass_Name { get; set; }
        public string OnlineClass_Url { get; set; }
        public string OnlineClass_Description { get; set; }
    }
}
