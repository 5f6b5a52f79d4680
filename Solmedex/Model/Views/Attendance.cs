/*
 * Extends Edu_Attendance with the session number, the session date and a status name.
 */
using System;
using Solmedex.Model.Tables;

namespace Solmedex.Model.Views
{
    public class Attendance : Edu_Attendance
    {
        public int ClassSessions_No { get; set; }
        public DateTime ClassSessions_Date { get; set; }
        public string Status_Name { get; set; }
    }
}
