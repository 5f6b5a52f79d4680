/*
 * Flat read model for one discount applied to a waiting-list entry, joined with the discount
 * type's fields and an optional user-discount link that is null when absent. It only stores
 * values. WaitingListDiscount_Value is decimal and DiscountType_Amount is double, so any
 * calculation combining them needs an explicit conversion.
 */
namespace Solmedex.Model.Views
{
    public class WaitingListDiscount
    {
        public long WaitingListDiscount_ID { get; set; }
        public long WaitingListDiscount_WaitingList_Ref { get; set; }
        public long WaitingListDiscount_DiscountType_Ref { get; set; }
        public string WaitingListDiscount_Desc { get; set; }
        public System.DateTime WaitingListDiscount_Date { get; set; }
        public System.DateTime WaitingListDiscount_RegDate { get; set; }

        public long DiscountType_ID { get; set; }
        public long DiscountType_Branch_Ref { get; set; }
        /// <summary>
        /// DiscountType_Type is a plain int code that this class does not interpret.
        /// </summary>
        public int DiscountType_Type { get; set; }
        public decimal WaitingListDiscount_Value { get; set; }
        public double DiscountType_Amount { get; set; }
        public long? UserDiscountRel_ID { get; set; }

        public string DiscountType_Name { get; set; }
        public string DiscountType_Description { get; set; }
        public string DiscountType_Code { get; set; }
    }
}
