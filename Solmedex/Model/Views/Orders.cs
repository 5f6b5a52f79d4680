/*
 * Order row for reading: its columns, references and totals with customer, term, department and
 * branch names joined in. It has no computed members.
 */
using System;

namespace Solmedex.Model.Views
{
    public class Orders
    {
        public long Order_ID { get; set; }
        public long Order_Branch_Ref { get; set; }
        public long Order_Year_Ref { get; set; }
        /// <summary>
        /// Unlike the nullable references below, customer and user are always present as numbers,
        /// defaulting to 0.
        /// </summary>
        public long Order_Customer_Ref { get; set; }
        public long? Order_Department_Ref { get; set; }
        public long? Order_Term_Ref { get; set; }
        public long Order_User_Ref { get; set; }
        public long? Order_Registration_Ref { get; set; }
        public long? Order_WaitingList_Ref { get; set; }
        public long Order_Number { get; set; }
        /// <summary>
        /// Non-nullable, so an unfilled order shows DateTime.MinValue.
        /// </summary>
        public DateTime Order_Date { get; set; }
        public string Order_Description { get; set; }
        public bool Order_Cancel { get; set; }
        public bool Order_Archive { get; set; }
        public decimal Order_Fare { get; set; }
        public decimal Order_Prepayment { get; set; }
        public decimal Order_Discount { get; set; }
        /// <summary>
        /// Percentage discount is an int beside the decimal amount discount; no link between them
        /// is enforced here.
        /// </summary>
        public int Order_PercDiscount { get; set; }
        public bool Order_Ok { get; set; }
        /// <summary>
        /// Totals are stored values, not sums over order lines.
        /// </summary>
        public decimal Order_FinalPrice { get; set; }
        public decimal Order_DetailsPrice { get; set; }
        public decimal Order_DetailsDiscount { get; set; }
        public decimal Order_DetailsTax { get; set; }
        public decimal Order_Remain { get; set; }
        public decimal Order_Paid { get; set; }
        public decimal Order_Return { get; set; }
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Customer_NCode { get; set; }
        public string Customer_Address { get; set; }
        public string Customer_Phone { get; set; }
        public string Customer_Mobile { get; set; }
        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
        public string Department_Name { get; set; }
        public string Branch_Name { get; set; }
    }
}
