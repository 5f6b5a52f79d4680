/*
 * Link row joining a user to a branch, with an optional access id and a permission string.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_UserBranchRel
    {
        public long UserBranchRel_ID { get; set; }
        public long UserBranchRel_User_Ref { get; set; }
        public long UserBranchRel_Branch_Ref { get; set; }
        public long? UserBranchRel_Access_Ref { get; set; }
        public string UserBranchRel_Permission { get; set; }

    }
}
