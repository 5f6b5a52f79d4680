/*
 * Menu entry for the teacher side menu; an entry targets the dashboard page unless TargetType is
 * set afterwards.
 */
using System;

namespace Solmedex.Teacher
{
    public class TeacherMDPageMenuItem
    {
        public TeacherMDPageMenuItem()
        {
            TargetType = typeof(TeacherMDPageDetail);
        }
        public int Id { get; set; }
        public string Title { get; set; }
        public string Icon { get; set; }
        public Type TargetType { get; set; }
        public string CommadName { get; set; }
    }
}
