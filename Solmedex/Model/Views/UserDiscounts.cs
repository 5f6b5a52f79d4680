/*
 * Links one user to one discount type within a branch, with that type's code and name. isNew
 * defaults to false and nothing here sets it.
 */
namespace Solmedex.Model.Views
{
    public class UserDiscounts
    {
        public long UserDiscountRel_ID { get; set; }
        public long UserDiscountRel_User_Ref { get; set; }
        public long UserDiscountRel_DiscountType_Ref { get; set; }
        public long UserDiscountRel_Branch_Ref { get; set; }

        public string DiscountType_Code { get; set; }
        public string DiscountType_Name { get; set; }
        
        public bool isNew { get; set; }
    }
}
