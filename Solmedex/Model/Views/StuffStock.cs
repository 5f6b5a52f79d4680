/*
 * Combines an item's catalogue fields with its stock counters. StuffRemaind is stored, not
 * computed: nothing here derives it from FirstStockCount, BoughtCount, SaleCount, ReturnCount or
 * OrderCount, so whatever fills the object has to supply a consistent value.
 */
namespace Solmedex.Model.Views
{
    public class StuffStock
    {
        public int BoughtCount { get; set; }
        public int SaleCount { get; set; }
        public int ReturnCount { get; set; }
        public int OrderCount { get; set; }
        public int StuffRemaind { get; set; }
        public int FirstStockCount { get; set; }

        public decimal Stuff_SaleAmount { get; set; }

        public bool Stuff_IsPublic { get; set; }
        public bool Stuff_CheckStock { get; set; }
        public bool Stuff_Archive { get; set; }

        public long Stuff_ID { get; set; }
        /// <summary>
        /// Stuff_Branch_Ref and Stuff_Parent_Ref are nullable, so an item can be represented with
        /// no branch or parent.
        /// </summary>
        public long? Stuff_Branch_Ref { get; set; }
        public long Stuff_StuffGroup_Ref { get; set; }
        public long? Stuff_Parent_Ref { get; set; }

        public string Stuff_Code { get; set; }
        public string Stuff_Name { get; set; }
        public string Stuff_BarCode { get; set; }
        public string Stuff_Picture { get; set; }
        public string Stuff_Description { get; set; }

        public StuffStock()
        {
        }
    }
}
