/*
 * Full class session record: room reference, number, date, day code, text times, delay, status
 * code, session salary, description and two confirmation flags, plus teacher payment fields and
 * room names.
 */
using System;

namespace Solmedex.Model.Views
{
    public class ClassSessions
    {
        public long ClassSessions_ID { get; set; }
        public long ClassSessions_Class_Ref { get; set; }
        /// <summary>
        /// Nullable, so a session can have no room.
        /// </summary>
        public long? ClassSessions_Room_Ref { get; set; }
        public int ClassSessions_No { get; set; }
        public DateTime ClassSessions_Date { get; set; }
        public string ClassSessions_BeginTime { get; set; }
        public string ClassSessions_EndTime { get; set; }
        public byte ClassSessions_Day { get; set; }
        public int ClassSessions_Delay { get; set; }
        public byte ClassSessions_Status { get; set; }
        public decimal ClassSessions_SessionSalary { get; set; }
        public string ClassSessions_Description { get; set; }
        public bool ClassSessions_TeacherConfirmed { get; set; }
        public bool ClassSessions_StudentConfirmed { get; set; }

        /// <summary>
        /// ClassSessionsReport adds a similarly named ClassTeacherRel_Payment beside this one.
        /// </summary>
        public decimal ClassSessionTeacherRel_Payment { get; set; }
        public int ClassTeacherRel_PaymentType { get; set; }

        public string Room_Name { get; set; }
        public string Room_Number { get; set; }
    }
}
