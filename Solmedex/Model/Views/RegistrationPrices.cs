/*
 * Carries only the money figures for one registration, keyed by Registration_ID, as settable
 * decimals with no derived values; CancelWage here has no Registration_ prefix, unlike the
 * matching member in RegistrationFinancial.
 */
namespace Solmedex.Model.Views
{
    public class RegistrationPrices
    {
        public long Registration_ID { get; set; }
        public decimal Registration_Salary { get; set; }
        public decimal Registration_FinalSalary { get; set; }
        public decimal Registration_Paid { get; set; }
        public decimal Registration_Return { get; set; }
        public decimal Registration_Remain { get; set; }
        public decimal ForceTax { get; set; }
        public decimal Tax { get; set; }
        public decimal Registration_Discount { get; set; }
        public decimal Registration_Stuff { get; set; }
        public decimal CancelWage { get; set; }

        public RegistrationPrices()
        {
        }
    }
}
