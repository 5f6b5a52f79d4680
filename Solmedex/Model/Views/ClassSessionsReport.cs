/*
 * ClassSessions with one more decimal field, ClassTeacherRel_Payment.
 */
namespace Solmedex.Model.Views
{
    public class ClassSessionsReport : ClassSessions
    {
        public decimal ClassTeacherRel_Payment { get; set; }
    }
}
