/*
 * Payment option with decimal amount, ForceSalary and credit values, text type, purpose and
 * money-unit fields, and a manual-payment flag.
 */
namespace Solmedex.Model.Views
{
    public class AppPaymentType
    {
        public long ID { get; set; }
        public string PayType { get; set; }
        public string ForWhat { get; set; }
        public decimal Amount { get; set; }
        public decimal ForceSalary { get; set; }
        public decimal Credit { get; set; }
        public string MoneyUnit { get; set; }
        public bool ManualPayment { get; set; }
    }
}
