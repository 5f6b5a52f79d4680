/*
 * Pairs a month number with its display name, which GlobalFunctions.PersianMonth looks up again on
 * every read.
 */
using Solmedex.Helpers;

namespace Solmedex.Model.MyDate
{
    public class MonthModel
    {
        public int MonthNumber { get; set; }
        public string MonthName
        {
            get
            {
                return GlobalFunctions.PersianMonth(MonthNumber);
            }
        }
    }
}
