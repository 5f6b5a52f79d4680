/*
 * Property row pairing PersonelPayments_ fields with Customer_ and total fields, plus three
 * read-only properties that all derive display values from PersonelPayments_TeacherConfirmed.
 * ConfirmText and ConfirmColor map the byte codes 0, 1 and 2 to a label and a colour name, and
 * CanConfirm is false only for code 1. They read the byte on each access, so changing it changes
 * all three at once.
 */
using System;
using System.Security;

using System;

namespace Solmedex.Model.Views
{
    public class PersonelPayment
    {
        public Int64 PersonelPayments_ID { get; set; }

        public Int64 PersonelPayments_Customer_Ref { get; set; }

        public DateTime PersonelPayments_FromDate { get; set; }

        public DateTime PersonelPayments_ToDate { get; set; }

        public Int64 PersonelPayments_Statement_Ref { get; set; }

        public Int64? PersonelPayments_Assessment_Ref { get; set; }

        public Decimal PersonelPayments_AssessmentPrice { get; set; }

        public Decimal PersonelPayments_AssurePrice { get; set; }

        public Decimal PersonelPayments_AssurePriceEmployer { get; set; }

        public Decimal PersonelPayments_Assess_AllPrice { get; set; }

        public Decimal PersonelPayments_Assure_AllPrice { get; set; }

        public Decimal PersonelPayments_SumPremium { get; set; }

        public Decimal PersonelPayments_SumDeficit { get; set; }

        public Boolean PersonelPayments_IsSanavat { get; set; }

        public Decimal PersonelPayments_SanavatPay { get; set; }

        public Boolean PersonelPayments_IsHandsel { get; set; }

        public Decimal PersonelPayments_HandselPay { get; set; }

        public Decimal PersonelPayments_RoundPlus { get; set; }

        public Decimal PersonelPayments_RoundSub { get; set; }

        public Int32 PersonelPayments_Hour { get; set; }

        public Int32 PersonelPayments_Minute { get; set; }

        /// <summary>
        /// Byte code read by the three computed properties below; they distinguish 0, 1 and 2, and
        /// any other value behaves like 0 in all three.
        /// </summary>
        public Byte PersonelPayments_TeacherConfirmed { get; set; }

        public String PersonelPayments_Description { get; set; }

        public Int64 Customer_ID { get; set; }

        public String Customer_FName { get; set; }

        public String Customer_LName { get; set; }

        public String Customer_NCode { get; set; }

        public String CustomerBranchRel_Code { get; set; }

        public String Customer_Picture { get; set; }

        public String Customer_AccountNo { get; set; }

        public String Customer_CardNo { get; set; }

        public Decimal PricePaying { get; set; }

        public Boolean PersonelPayments_IsAssure { get; set; }

        public Decimal PersonelPayments_RemindDebit { get; set; }

        public Decimal PersonelPayments_RemindCredit { get; set; }

        public Decimal Payable { get; set; }

        public Decimal Remained { get; set; }

        public Int32 Document_Number { get; set; }




        /// <summary>
        /// Returns one fixed Persian label for 0 and for the default branch, and a distinct label
        /// for each of 1 and 2; it never returns null.
        /// </summary>
        public string ConfirmText
        {
            get
            {
                switch (PersonelPayments_TeacherConfirmed)
                {
                    case 0:
                        return "نامعلوم";
                    case 1:
                        return "قبول دارم";
                    case 2:
                        return "قبول ندارم";
                    default:
                        return "نامعلوم";
                }
            }
        }

        /// <summary>
        /// True for every code except 1, so a row with code 2 or an unknown code can still be
        /// confirmed; for example 2 gives true and 1 gives false.
        /// </summary>
        public bool CanConfirm
        {
            get
            {
                if (PersonelPayments_TeacherConfirmed == 1)
                {
                    return false;
                }

                return true;
            }
        }

        public string ConfirmColor
        {
            get
            {
                // Starts at Blue so codes outside 0 to 2 keep Blue; the case 0 assignment repeats
                // this initial value.
                var color = "Blue";

                switch (PersonelPayments_TeacherConfirmed)
                {
                    case 0:
                        color = "Blue";
                        break;
                    case 1:
                        color = "Green";
                        break;
                    case 2:
                        color = "Red";
                        break;
                }
                return color;
            }
        }
    }
}
