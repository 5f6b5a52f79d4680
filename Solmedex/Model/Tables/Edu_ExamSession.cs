/*
 * Exam session row tying an exam reference to a class reference on a date, with a final flag and
 * the exam's name.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Edu_ExamSession
    {
        public long ExamSession_ID { get; set; }
        public long ExamSession_Exam_Ref { get; set; }
        public long ExamSession_Class_Ref { get; set; }
        public DateTime ExamSession_Date { get; set; }
        public bool ExamSession_Final { get; set; }

        public string Exam_Name { get; set; }
    }
}
