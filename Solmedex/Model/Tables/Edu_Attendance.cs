/*
 * Attendance row linking a class-session reference to a registration reference, with a byte status
 * code and three free-text fields; MyAttendance and Attendance extend it.
 */
namespace Solmedex.Model.Tables
{
    public class Edu_Attendance
    {
        public long Attendance_ID { get; set; }
        public long Attendance_ClassSessions_Ref { get; set; }
        public long Attendance_Registration_Ref { get; set; }
        public byte Attendance_Status { get; set; }
        public string Attendance_Deferment { get; set; }
        public string Attendance_Description { get; set; }
        public string Attendance_SmallDesc { get; set; }
    }
}
