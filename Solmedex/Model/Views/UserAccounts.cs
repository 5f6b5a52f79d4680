/*
 * Links one user to one account within a branch, carrying the account's own branch, its optional
 * bank reference and its name. isNew is a plain flag that defaults to false and is never set
 * inside this class.
 */
namespace Solmedex.Model.Views
{
    public class UserAccounts
    {
        public long UserAccountRel_ID { get; set; }
        public long UserAccountRel_User_Ref { get; set; }
        public long UserAccountRel_Account_Ref { get; set; }
        public long UserAccountRel_Branch_Ref { get; set; }

        public long Account_Branch_Ref { get; set; }
        public long? Account_Bank_Ref { get; set; }
        public string Account_Name { get; set; }

        public bool isNew { get; set; }
    }
}
