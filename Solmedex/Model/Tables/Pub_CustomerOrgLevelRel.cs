/*
 * Links a customer in a branch to an org level and stores that level's name and type beside the
 * keys; isNew is the only property with an initialiser, set to false.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_CustomerOrgLevelRel
    {
        public long CustomerOrgLevelRel_ID { get; set; }
        public long CustomerOrgLevelRel_Branch_Ref { get; set; }
        public long CustomerOrgLevelRel_Customer_Ref { get; set; }
        public long CustomerOrgLevelRel_OrgLevel_Ref { get; set; }
        public string OrgLevel_Name { get; set; }
        public byte OrgLevel_Type { get; set; }
        public bool isNew { get; set; } = false;
    }
}
