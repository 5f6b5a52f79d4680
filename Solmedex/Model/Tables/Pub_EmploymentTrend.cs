/*
 * One step tied to an org level, with a long order value, an archive flag and the level's name
 * beside it.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_EmploymentTrend
    {
        public long EmploymentTrend_ID { get; set; }
        public long EmploymentTrend_OrgLevel_Ref { get; set; }
        public string EmploymentTrend_Title { get; set; }
        public long EmploymentTrend_Order { get; set; }
        public bool EmploymentTrend_Archive { get; set; }

        public string OrgLevel_Name { get; set; }
    }
}
