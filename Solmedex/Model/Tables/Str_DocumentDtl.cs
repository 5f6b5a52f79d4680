/*
 * Line row of a storage document, giving the stuff id, count, unit price, discount, description
 * and added tax.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Str_DocumentDtl
    {
        public long DocumentDtl_ID { get; set; }
        public long DocumentDtl_Document_Ref { get; set; }
        /// <summary>
        /// Nullable&lt;long&gt; is the same type as long?, so these three references may be null.
        /// </summary>
        public Nullable<long> DocumentDtl_Storage_Ref { get; set; }
        public Nullable<long> DocumentDtl_DocumentDtl_Ref { get; set; }
        public Nullable<long> DocumentDtl_OrderDtl_Ref { get; set; }
        public long DocumentDtl_Stuff_Ref { get; set; }
        /// <summary>
        /// Count is a whole number and prices are decimal; no line total is computed here.
        /// </summary>
        public int DocumentDtl_Count { get; set; }
        public decimal DocumentDtl_UnitPrice { get; set; }
        public decimal DocumentDtl_Discount { get; set; }
        public string DocumentDtl_Description { get; set; }
        public int DocumentDtl_AddedTax { get; set; }
    }
}
