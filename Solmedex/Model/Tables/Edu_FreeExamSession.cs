/*
 * Free-exam session row with a date, a separate time string and an integer capacity; CanSelect and
 * Status are extra fields.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Edu_FreeExamSession
    {
        public long FreeExamSession_ID { get; set; }
        public long FreeExamSession_FreeExam_Ref { get; set; }
        public DateTime FreeExamSession_Date { get; set; }
        public string FreeExamSession_Time { get; set; }
        public int FreeExamSession_Capacity { get; set; }

        public bool CanSelect { get; set; }
        public string Status { get; set; }
    }
}
