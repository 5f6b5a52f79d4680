/*
 * Order header row linking a branch, a year and a customer to optional department, term, user,
 * registration and waiting list ids, with money amounts and status flags. Str_Document carries the
 * same kind of fields and can point back to an order through Document_Order_Ref.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Str_Order
    {
        public long Order_ID { get; set; }
        public long Order_Branch_Ref { get; set; }
        public long Order_Year_Ref { get; set; }
        public long Order_Customer_Ref { get; set; }
        public long? Order_Department_Ref { get; set; }
        public long? Order_Term_Ref { get; set; }
        public long? Order_User_Ref { get; set; }
        public long? Order_Registration_Ref { get; set; }
        public long? Order_WaitingList_Ref { get; set; }
        public long Order_Number { get; set; }
        public DateTime Order_Date { get; set; }
        public string Order_Description { get; set; }
        public bool Order_Cancel { get; set; }
        public bool Order_Archive { get; set; }
        /// <summary>
        /// Fare, prepayment and discount are decimals and the percent discount is an int; nothing
        /// here checks them against each other.
        /// </summary>
        public decimal Order_Fare { get; set; }
        public decimal Order_Prepayment { get; set; }
        public decimal Order_Discount { get; set; }
        public int Order_PercDiscount { get; set; }
        public bool Order_Ok { get; set; }
        public bool Order_FromWeb { get; set; }
    }
}
