/*
 * Links one user to one branch with an optional access reference and a free-text permission
 * string, plus the branch's code and names. isNew defaults to false and nothing here sets it.
 */
namespace Solmedex.Model.Views
{
    public class UserBranches
    {
        public long UserBranchRel_ID { get; set; }
        public long UserBranchRel_User_Ref { get; set; }
        public long UserBranchRel_Branch_Ref { get; set; }
        public long? UserBranchRel_Access_Ref { get; set; }
        public string UserBranchRel_Permission { get; set; }

        public string Branch_Code { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }

        public bool isNew { get; set; }
    }
}
