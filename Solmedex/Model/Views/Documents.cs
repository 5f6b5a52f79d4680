/*
 * Read-only row shape for one document: its own columns, the ids of the records it links to, and
 * customer, term, department and branch names carried beside them. It has no behaviour; every
 * member is an auto-property, so each value is only what the code that fills the object puts
 * there.
 */
using System;

namespace Solmedex.Model.Views
{
    public class Documents
    {
        public long Document_ID { get; set; }
        public long Document_Branch_Ref { get; set; }
        public long Document_Year_Ref { get; set; }
        /// <summary>
        /// Nullable references may be null, meaning no link. The branch, year and document-kind
        /// references are plain long and read 0 when never set.
        /// </summary>
        public long? Document_Storage_Ref { get; set; }
        public long Document_DocumentKind_Ref { get; set; }
        public long? Document_Customer_Ref { get; set; }
        public long? Document_Department_Ref { get; set; }
        public long? Document_Term_Ref { get; set; }
        public long? Document_Registration_Ref { get; set; }
        public long? Document_WaitingList_Ref { get; set; }
        public long? Document_User_Ref { get; set; }
        public long? Document_Document_Ref { get; set; }
        public long? Document_Order_Ref { get; set; }
        /// <summary>
        /// Being a byte, this holds 0 to 255; this class gives those values no meaning.
        /// </summary>
        public byte Document_Kind { get; set; }
        public long Document_Number { get; set; }
        public long Document_FNumber { get; set; }
        /// <summary>
        /// Non-nullable, so an unfilled instance carries DateTime.MinValue rather than null.
        /// </summary>
        public DateTime Document_Date { get; set; }
        public string Document_Description { get; set; }
        public bool Document_Cancel { get; set; }
        public bool Document_Archive { get; set; }
        /// <summary>
        /// Amounts are decimal; the percentage discount is a separate int. Nothing in the class
        /// ties the percentage to the amount.
        /// </summary>
        public decimal Document_Fare { get; set; }
        public decimal Document_Prepayment { get; set; }
        public decimal Document_Discount { get; set; }
        public int Document_PercDiscount { get; set; }
        public byte Document_ReceiveType { get; set; }
        public byte Document_ReceiveStatus { get; set; }
        public string Document_TrackingCode { get; set; }
        public bool Document_Ok { get; set; }
        public bool Document_FromWeb { get; set; }
        public string Document_TaxID { get; set; }
        public string Document_TaxRefNo { get; set; }
        public string Document_TaxUID { get; set; }
        public bool Document_TaxSuccess { get; set; }
        /// <summary>
        /// Customer columns sit beside the customer id as plain strings, and stay null when not
        /// filled, including when the customer reference itself is null.
        /// </summary>
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Customer_NCode { get; set; }
        public string Customer_Address { get; set; }
        public string Customer_Phone { get; set; }
        public string Customer_Mobile { get; set; }
        /// <summary>
        /// Summary amounts are stored as given. No relation between them, such as final price
        /// against paid plus remain, is computed or checked here.
        /// </summary>
        public decimal Document_FinalPrice { get; set; }
        public decimal Document_DetailsPrice { get; set; }
        public decimal Document_DetailsDiscount { get; set; }
        public decimal Document_DetailsTax { get; set; }
        public decimal Document_DetailsReturn { get; set; }
        public decimal Document_Remain { get; set; }
        public decimal Document_Paid { get; set; }
        public decimal Document_Return { get; set; }
        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
        public string Department_Name { get; set; }
        public string Branch_Name { get; set; }
    }
}
