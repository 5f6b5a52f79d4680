/*
 * Feedback row tied to a homework-student reference and a teacher reference, with a date, a
 * description, a file path and a MIME type text.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Edu_HomeWorkFeedback
    {
        public long HomeWorkFeedback_ID { get; set; }
        public long HomeWorkFeedback_HomeWorkStudent_Ref { get; set; }
        public long HomeWorkFeedback_Teacher_Ref { get; set; }
        public DateTime HomeWorkFeedback_Date { get; set; }
        public string HomeWorkFeedback_Desc { get; set; }
        public string HomeWorkFeedback_FilePath { get; set; }
        public string HomeWorkFeedback_MimeType { get; set; }
    }
}
