/*
 * Property-only row pairing one RegistrationDiscount_ entry with the fields of its DiscountType_;
 * no discount amount is applied or computed here.
 */
using System;
using System.Security;

using System;

namespace Solmedex.Model.Views
{
    public class RegistrationDiscount
    {
        public Int64 RegistrationDiscount_ID { get; set; }

        public Int64 RegistrationDiscount_Registration_Ref { get; set; }

        public Int64 RegistrationDiscount_DiscountType_Ref { get; set; }

        /// <summary>
        /// The campaign link and UserDiscountRel_ID are nullable, while the DiscountType link is
        /// not.
        /// </summary>
        public Int64? RegistrationDiscount_Campaign_Ref { get; set; }

        /// <summary>
        /// Value is Decimal while DiscountType_Amount is Single, so comparing or copying them needs
        /// a conversion.
        /// </summary>
        public Decimal RegistrationDiscount_Value { get; set; }

        public String RegistrationDiscount_Desc { get; set; }

        public DateTime RegistrationDiscount_Date { get; set; }

        public DateTime RegistrationDiscount_RegDate { get; set; }

        public Int64 DiscountType_ID { get; set; }

        public Int64 DiscountType_Branch_Ref { get; set; }

        public String DiscountType_Name { get; set; }

        public Int32 DiscountType_Type { get; set; }

        public Single DiscountType_Amount { get; set; }

        public String DiscountType_Description { get; set; }

        public String DiscountType_Code { get; set; }

        public Int64? UserDiscountRel_ID { get; set; }

    }
}
