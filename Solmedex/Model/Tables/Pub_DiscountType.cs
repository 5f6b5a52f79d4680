/*
 * Defines a discount for a company, with an optional branch, an int type code, a float amount, an
 * active flag and two nullable dates. Public and Club are separate flags. UserDiscountRel_ID is
 * nullable and holds either a relation key or null.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Pub_DiscountType
    {
        public long DiscountType_ID { get; set; }
        public long DiscountType_Company_Ref { get; set; }
        public Nullable<long> DiscountType_Branch_Ref { get; set; }
        public string DiscountType_Name { get; set; }
        public int DiscountType_Type { get; set; }
        public float DiscountType_Amount { get; set; }
        public string DiscountType_Description { get; set; }
        public string DiscountType_Code { get; set; }
        public bool DiscountType_Active { get; set; }
        public Nullable<DateTime> DiscountType_BeginDate { get; set; }
        public Nullable<DateTime> DiscountType_EndDate { get; set; }
        public bool DiscountType_Public { get; set; }
        public bool DiscountType_Club { get; set; }
        public Nullable<long> UserDiscountRel_ID { get; set; }
    }
}
