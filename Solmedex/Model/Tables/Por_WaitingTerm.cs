/*
 * Links one WaitSetting ID to one term ID within a branch, and carries Term_Name and Term_LName
 * beside them.
 */
namespace Solmedex.Model.Tables
{
    public class Por_WaitingTerm
    {
        public long WaitingTerm_ID { get; set; }
        public long WaitingTerm_Branch_Ref { get; set; }
        public long WaitingTerm_WaitSetting_Ref { get; set; }
        public long WaitingTerm_Term_Ref { get; set; }

        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
    }
}
