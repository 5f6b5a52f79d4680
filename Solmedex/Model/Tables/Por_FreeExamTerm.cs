/*
 * Links a FreeExamSetting ID to a term ID within a branch, and carries Term_Name and Term_LName
 * alongside those IDs.
 */
namespace Solmedex.Model.Tables
{
    public class Por_FreeExamTerm
    {
        public long FreeExamTerm_ID { get; set; }
        public long FreeExamTerm_Branch_Ref { get; set; }
        public long FreeExamTerm_FreeExamSetting_Ref { get; set; }
        public long FreeExamTerm_Term_Ref { get; set; }

        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
    }
}
