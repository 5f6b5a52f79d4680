/*
 * A job placed on an org chart node and an org level, with a name and an int code.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_OrgJob
    {
        public long OrgJob_ID { get; set; }
        public long OrgJob_OrgChart_Ref { get; set; }
        public long OrgJob_OrgLevel_Ref { get; set; }
        public string OrgJob_Name { get; set; }
        public int OrgJob_Code { get; set; }
    }
}
