/*
 * Five-field holder of one registration's Paid, Remain and Penalty amounts and its NextDueDate,
 * with no logic.
 */
using System;
using System.Security;

using System;

namespace Solmedex.Model.Views
{
    public class PaymentDuePrices
    {
        public Int64 Registration_ID { get; set; }

        public Decimal Paid { get; set; }

        public Decimal Remain { get; set; }

        public Decimal Penalty { get; set; }

        public DateTime NextDueDate { get; set; }

    }
}
