/*
 * A company org level with a name and a byte type code holding 0 to 255.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_OrgLevel
    {
        public long OrgLevel_ID { get; set; }
        public long OrgLevel_Company_Ref { get; set; }
        public string OrgLevel_Name { get; set; }
        public byte OrgLevel_Type { get; set; }
    }
}
