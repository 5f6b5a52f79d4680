/*
 * Detail row of a personnel payment with three computed views of its amount, selected by
 * PremiumType_Effect. Effect_0 yields text for any of the effects 0, 1 and 2, while Effect_1 and
 * Effect_2 each return a value only when the effect matches and an empty result otherwise.
 */
using System;
using System.Security;

using System;

namespace Solmedex.Model.Views
{
    public class PersonelPaymentsDetails
    {
        public Int64 PersonelPaymentsDtl_ID { get; set; }

        public Int64 PersonelPaymentsDtl_PersonelPayments_Ref { get; set; }

        public Int64 PersonelPaymentsDtl_PremiumType_Ref { get; set; }

        public Int32 PersonelPaymentsDtl_Day { get; set; }

        public Int32 PersonelPaymentsDtl_Hour { get; set; }

        public Int32 PersonelPaymentsDtl_Minute { get; set; }

        public Decimal PersonelPaymentsDtl_Price { get; set; }

        public Boolean PersonelPaymentsDtl_Kind { get; set; }

        public String PersonelPaymentsDtl_Value { get; set; }

        public String PremiumType_Name { get; set; }

        public Int32 PremiumType_Effect { get; set; }


        /// <summary>
        /// Effects 0 and 1 give the price with N0 format (group separators, no decimals,
        /// culture-dependent), so 1234.6 becomes 1,235 in en-US; effect 2 returns the raw Value
        /// string, which may be null; any other effect gives the text 0.
        /// </summary>
        public string PersonelPaymentsDtl_Price_Effect_0
        {
            get
            {
                switch (this.PremiumType_Effect)
                {
                    case 0:
                        return PersonelPaymentsDtl_Price.ToString("N0");
                    case 1:
                        return PersonelPaymentsDtl_Price.ToString("N0");
                    case 2:
                        return this.PersonelPaymentsDtl_Value;
                    default:
                        return "0";
                }
            }
        }
        public decimal PersonelPaymentsDtl_Price_Effect_1
        {
            get
            {
                // Returns 0 instead of the price for every effect other than 1, so summing this
                // over rows totals only the effect-1 prices.
                if (this.PremiumType_Effect != 1)
                {
                    return 0;
                }
                else
                {
                    return this.PersonelPaymentsDtl_Price;
                }
            }
        }
        public string PersonelPaymentsDtl_Price_Effect_2
        {
            get
            {
                if (this.PremiumType_Effect != 2)
                {
                    return "";
                }
                else
                {
                    return this.PersonelPaymentsDtl_Value;
                }
            }
        }
    }
}
