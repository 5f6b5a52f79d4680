/*
 * Extends Edu_Attendance with the registration id and the student's code, names and picture, so
 * one object carries an attendance row and its student.
 */
using Solmedex.Model.Tables;

namespace Solmedex.Model
{
    public class MyAttendance : Edu_Attendance
    {
        public long Registration_ID { get; set; }
        public string Student_Code { get; set; }
        public string Student_NCode { get; set; }
        public string Student_FName { get; set; }
        public string Student_LName { get; set; }
        public string Student_Picture { get; set; }
    }
}
