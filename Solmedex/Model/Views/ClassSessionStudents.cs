/*
 * Class session record with a number, a date, begin and end times as text, and course and room
 * names. It has a smaller field set than ClassSessions, with no status or salary.
 */
using System;

namespace Solmedex.Model.Views
{
    public class ClassSessionStudents
    {
        public long ClassSessions_ID { get; set; }
        public long ClassSessions_Class_Ref { get; set; }
        public int ClassSessions_No { get; set; }
        public DateTime ClassSessions_Date { get; set; }
        public string ClassSessions_BeginTime { get; set; }
        public string ClassSessions_EndTime { get; set; }

        public string Course_Name { get; set; }
        public string Room_Name { get; set; }
        public string Room_Number { get; set; }
    }
}
