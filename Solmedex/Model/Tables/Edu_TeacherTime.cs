/*
 * Teacher time span with begin and end dates, plus TeacherTime_FaBeginDate and
 * TeacherTime_FaEndDate held as text beside them.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Edu_TeacherTime
    {
        public long TeacherTime_ID { get; set; }
        public long TeacherTime_Teacher_Ref { get; set; }
        public DateTime TeacherTime_BeginDate { get; set; }
        public DateTime TeacherTime_EndDate { get; set; }

        public string TeacherTime_FaBeginDate { get; set; }
        public string TeacherTime_FaEndDate { get; set; }
    }
}
