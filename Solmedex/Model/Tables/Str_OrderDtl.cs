/*
 * Order line row giving the stuff id, a whole-number count, decimal unit price and discount, a
 * description, and an int added tax.
 */
namespace Solmedex.Model.Tables
{
    public class Str_OrderDtl
    {
        public long OrderDtl_ID { get; set; }
        public long OrderDtl_Order_Ref { get; set; }
        public long OrderDtl_Stuff_Ref { get; set; }
        public int OrderDtl_Count { get; set; }
        public decimal OrderDtl_UnitPrice { get; set; }
        public decimal OrderDtl_Discount { get; set; }
        public string OrderDtl_Description { get; set; }
        public int OrderDtl_AddedTax { get; set; }
    }
}
