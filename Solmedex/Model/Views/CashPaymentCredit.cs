/*
 * Payment record with a date, a decimal price, a payment type name and a description text.
 */
using System;

namespace Solmedex.Model.Views
{
    public class CashPaymentCredit
    {
        public long Payment_ID { get; set; }
        public DateTime Payment_Date { get; set; }
        public decimal Payment_Price { get; set; }
        public string PaymentType_Name { get; set; }
        public string Cash_Description { get; set; }
    }
}
