/*
 * Holds one day number; nothing here checks its range.
 */
namespace Solmedex.Model.MyDate
{
    public class DayModel
    {
        public int DayNumber { get; set; }
    }
}
