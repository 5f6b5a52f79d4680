/*
 * One day entry of a teacher-time reference, with a byte day code and the begin and end times as
 * text.
 */
namespace Solmedex.Model.Tables
{
    public class Edu_TeacherTimeDtl
    {
        public long TeacherTimeDtl_ID { get; set; }
        public long TeacherTimeDtl_TeacherTime_Ref { get; set; }
        public byte TeacherTimeDtl_Day { get; set; }
        public string TeacherTimeDtl_BeginTime { get; set; }
        public string TeacherTimeDtl_EndTime { get; set; }
    }
}
