/*
 * Holds one year number; no range or calendar rule is enforced here.
 */
namespace Solmedex.Model.MyDate
{
    public class YearModel
    {
        public int YearNumber { get; set; }
    }
}
