/*
 * Ties a customer in a branch to a discount type with a double amount and two dates; either date
 * may be null, and nothing here checks that the begin date precedes the end date.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Pub_CustomerDiscountRel
    {
        public long CustomerDiscountRel_ID { get; set; }
        public long CustomerDiscountRel_Branch_Ref { get; set; }
        public long CustomerDiscountRel_Customer_Ref { get; set; }
        public long CustomerDiscountRel_DiscountType_Ref { get; set; }
        public double CustomerDiscountRel_Amount { get; set; }
        public string CustomerDiscountRel_Description { get; set; }
        public Nullable<System.DateTime> CustomerDiscountRel_BeginDate { get; set; }
        public Nullable<System.DateTime> CustomerDiscountRel_EndDate { get; set; }

    }
}
