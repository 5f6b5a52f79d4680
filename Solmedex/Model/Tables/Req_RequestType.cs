/*
 * Request type row per company, with an archive flag, three audience flags for students, teachers
 * and staff, and a byte kind code.
 */
namespace Solmedex.Model.Tables
{
    public class Req_RequestType
    {
        public long RequestType_ID { get; set; }
        public long RequestType_Company_Ref { get; set; }
        public string RequestType_Name { get; set; }
        public string RequestType_LName { get; set; }
        public bool RequestType_Archive { get; set; }
        public bool RequestType_Student { get; set; }
        public bool RequestType_Teacher { get; set; }
        public bool RequestType_Personel { get; set; }
        public byte RequestType_Kind { get; set; }
    }
}
