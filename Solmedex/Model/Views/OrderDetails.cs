/*
 * Holds one line of an order: item reference, count, prices, tax and joined item names, plus a
 * flag marking the line as new.
 */
namespace Solmedex.Model.Views
{
    public class OrderDetails
    {
        public long OrderDtl_ID { get; set; }
        public long OrderDtl_Order_Ref { get; set; }
        public long OrderDtl_Stuff_Ref { get; set; }
        public int OrderDtl_Count { get; set; }
        public decimal OrderDtl_UnitPrice { get; set; }
        public decimal OrderDtl_Discount { get; set; }
        public string OrderDtl_Description { get; set; }
        /// <summary>
        /// Tax is an int, unlike the decimal price columns.
        /// </summary>
        public int OrderDtl_AddedTax { get; set; }
        public int OrderDtl_RemainCount { get; set; }
        /// <summary>
        /// Stored as given; it is not computed from count, unit price, discount and tax here.
        /// </summary>
        public decimal OrderDtl_FinalPrice { get; set; }
        public string Stuff_Name { get; set; }
        public string Stuff_LName { get; set; }
        public string Stuff_Code { get; set; }
        /// <summary>
        /// Plain flag with no logic in this class; its meaning depends on the code that sets and
        /// reads it.
        /// </summary>
        public bool isNew { get; set; }
    }
}
