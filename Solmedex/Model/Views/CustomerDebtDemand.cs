/*
 * Wraps a single decimal amount, read through its Result property.
 */
namespace Solmedex.Model.Views
{
    public class CustomerDebtDemand
    {
        public decimal Result { get; set; }
    }
}
