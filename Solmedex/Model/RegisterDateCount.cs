/*
 * Pairs the PersianMonthDay text with an integer RegCount.
 */
namespace Solmedex.Model
{
    public class RegisterDateCount
    {
        public string PersianMonthDay { get; set; }
        public int RegCount { get; set; }
    }
}
