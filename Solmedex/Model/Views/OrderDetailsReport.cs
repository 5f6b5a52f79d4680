/*
 * Report row for one order line, joined with its order date and number, customer, user, branch and
 * optional class details. There is no logic.
 */
using System;

namespace Solmedex.Model.Views
{
    public class OrderDetailsReport
    {
        /// <summary>
        /// Count and tax are ints; the money columns are decimal.
        /// </summary>
        public int OrderDtl_Count { get; set; }
        public int OrderDtl_AddedTax { get; set; }
        public decimal OrderDtl_UnitPrice { get; set; }
        public decimal OrderDtl_Discount { get; set; }
        public decimal OrderDtl_FinalPrice { get; set; }
        public DateTime Order_Date { get; set; }
        public long OrderDtl_ID { get; set; }
        public long OrderDtl_Order_Ref { get; set; }
        public long OrderDtl_Stuff_Ref { get; set; }
        public long Order_Number { get; set; }
        public string OrderDtl_Description { get; set; }
        public string Stuff_Code { get; set; }
        public string Stuff_Name { get; set; }
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Customer_NCode { get; set; }
        public string Customer_Address { get; set; }
        public string Customer_Phone { get; set; }
        public string Customer_Mobile { get; set; }
        public string Customer_FatherPhone { get; set; }
        public string Customer_MotherMobile { get; set; }
        public string User_FName { get; set; }
        public string User_LName { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }
        /// <summary>
        /// Nullable, so the class columns below may be null when the line has no class.
        /// </summary>
        public long? Class_ID { get; set; }
        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        public string ClassType_Name { get; set; }
        public string ClassType_LName { get; set; }
    }
}
