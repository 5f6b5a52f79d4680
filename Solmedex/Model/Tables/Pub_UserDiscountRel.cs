/*
 * Link row joining a user to a discount type within one branch.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_UserDiscountRel
    {
        public long UserDiscountRel_ID { get; set; }
        public long UserDiscountRel_User_Ref { get; set; }
        public long UserDiscountRel_DiscountType_Ref { get; set; }
        public long UserDiscountRel_Branch_Ref { get; set; }
    }
}
