/*
 * Property-only row holding a premium detail line for one customer, together with premium,
 * premium-type and customer name fields; nothing is computed.
 */
using System;
using System.Security;

using System;

namespace Solmedex.Model.Views
{
    public class PersonelPremiumDetails
    {
        public Int64 PersonelPremiumDtl_ID { get; set; }

        public Int64 PersonelPremiumDtl_PersonelPremium_Ref { get; set; }

        public Int64 PersonelPremiumDtl_Customer_Ref { get; set; }

        /// <summary>
        /// From and To dates are nullable, while BeginTime and EndTime are kept as strings, so no
        /// date or time parsing or range check happens here.
        /// </summary>
        public DateTime? PersonelPremiumDtl_FromDate { get; set; }

        public DateTime? PersonelPremiumDtl_ToDate { get; set; }

        public String PersonelPremiumDtl_BeginTime { get; set; }

        public String PersonelPremiumDtl_EndTime { get; set; }

        public Int32 PersonelPremiumDtl_Day { get; set; }

        public Int32 PersonelPremiumDtl_Hour { get; set; }

        public Int32 PersonelPremiumDtl_Minute { get; set; }

        public Decimal PersonelPremiumDtl_Price { get; set; }

        public String PersonelPremium_Name { get; set; }

        public String PremiumType_Name { get; set; }

        public Int64 PremiumType_Operation { get; set; }

        public String Customer_FName { get; set; }

        public String Customer_LName { get; set; }

        public String Customer_LFName { get; set; }

        public String Customer_LLName { get; set; }

        /// <summary>
        /// Settable flag stored as given; nothing in this class sets or reads it.
        /// </summary>
        public Boolean isNew { get; set; }

    }
}
