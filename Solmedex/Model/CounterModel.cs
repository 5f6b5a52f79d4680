/*
 * Counter totals held as 64-bit counts plus two decimal income amounts; every value starts at
 * zero, and nothing here computes them.
 */
namespace Solmedex.Model
{
    public class CounterModel
    {
        public long BranchCount { get; set; }
        public long CourseCount { get; set; }
        public long TeacherCount { get; set; }
        public long StudentCount { get; set; }
        public long ContactCount { get; set; }
        public long AdviceCount { get; set; }
        public long NewRegCount { get; set; }
        public long ExtendRegCount { get; set; }
        public long WaitingCount { get; set; }
        public decimal Income { get; set; }
        public decimal NewRegIncome { get; set; }
    }
}
