/*
 * Discount type row holding an id, an integer type code, an amount as a double, and a code string.
 */
namespace Solmedex.Model.Tables
{
    public class RegBasketDiscount
    {
        public long DiscountType_ID { get; set; }
        public int DiscountType_Type { get; set; }
        public double DiscountType_Amount { get; set; }
        public string DiscountType_Code { get; set; }
    }
}
