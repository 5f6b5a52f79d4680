/*
 * Link row joining one user id to one account id.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_UserAccountRel
    {
        public long UserAccountRel_ID { get; set; }
        public long UserAccountRel_User_Ref { get; set; }
        public long UserAccountRel_Account_Ref { get; set; }
    }
}
