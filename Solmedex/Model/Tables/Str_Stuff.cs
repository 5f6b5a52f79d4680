/*
 * Stuff row with company, optional branch, group and optional parent ids, codes and names, picture
 * and URL strings, prices, stock and flags for where it is shown. Prices are decimal and stock is
 * an int; none of the fields is checked or derived here.
 */
namespace Solmedex.Model.Tables
{
    public class Str_Stuff
    {
        public long Stuff_ID { get; set; }
        public long Stuff_Company_Ref { get; set; }
        public long? Stuff_Branch_Ref { get; set; }
        public long Stuff_StuffGroup_Ref { get; set; }
        /// <summary>
        /// A nullable parent id lets one stuff row point to another one.
        /// </summary>
        public long? Stuff_Parent_Ref { get; set; }
        public string Stuff_Code { get; set; }
        public string Stuff_Name { get; set; }
        public string Stuff_LName { get; set; }
        public string Stuff_BarCode { get; set; }
        public string Stuff_Picture { get; set; }
        public bool Stuff_IsPublic { get; set; }
        public decimal Stuff_SaleAmount { get; set; }
        public bool Stuff_CheckStock { get; set; }
        public bool Stuff_Archive { get; set; }
        public string Stuff_Description { get; set; }
        public int Stuff_Stock { get; set; }
        public bool Stuff_IsAsset { get; set; }
        public bool Stuff_ShowWebsite { get; set; }
        public bool Stuff_ShowPortal { get; set; }
        public string Stuff_Url { get; set; }
        /// <summary>
        /// Both the sale amount and the fake price are decimals, and nothing here compares one with
        /// the other.
        /// </summary>
        public decimal Stuff_FakePrice { get; set; }
        public string Stuff_SmallDesc { get; set; }
        public string Stuff_TaxCode { get; set; }
    }
}
