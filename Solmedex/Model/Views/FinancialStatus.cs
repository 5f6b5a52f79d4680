/*
 * Holds one line of a customer financial listing: amounts, a date and number, and customer details
 * joined in. Every member is an auto-property with no logic.
 */
using System;

namespace Solmedex.Model.Views
{
    public class FinancialStatus
    {
        /// <summary>
        /// Row position as supplied with the data; the class never assigns or checks it.
        /// </summary>
        public long RowNumber { get; set; }
        /// <summary>
        /// Debt, demand and remain are stored as given; remain is not derived from the other two
        /// here.
        /// </summary>
        public decimal Status_Debt { get; set; }
        public decimal Status_Demand { get; set; }
        public decimal Status_Remain { get; set; }
        public DateTime Status_Date { get; set; }
        public long Status_Number { get; set; }
        public long Status_Customer_Ref { get; set; }
        public string Status_Title { get; set; }
        public string Status_Description { get; set; }
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Customer_NCode { get; set; }
        public byte Customer_Sex { get; set; }
        public string Customer_Phone { get; set; }
        public string Customer_Mobile { get; set; }
        public string Customer_FatherPhone { get; set; }
        public string Customer_MotherMobile { get; set; }
        /// <summary>
        /// A Guid, so an unfilled row holds Guid.Empty rather than null.
        /// </summary>
        public Guid Customer_UserID { get; set; }
        public decimal Customer_Credit { get; set; }
        public decimal Customer_UnpaidDue { get; set; }
        public decimal Customer_HonestyPrice { get; set; }
        public string Job_Name { get; set; }
        public string Education_Name { get; set; }
        public string Diploma_Name { get; set; }
        /// <summary>
        /// Fee and count are independent; no total is derived from them.
        /// </summary>
        public decimal Status_Fee { get; set; }
        public int Status_Count { get; set; }
    }
}
