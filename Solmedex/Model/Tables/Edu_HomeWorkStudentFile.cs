/*
 * File row for a homework-student reference, with a date, a path and a MIME type text.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Edu_HomeWorkStudentFile
    {
        public long HomeWorkStudentFile_ID { get; set; }
        public long HomeWorkStudentFile_HomeWorkStudent_Ref { get; set; }
        public DateTime HomeWorkStudentFile_Date { get; set; }
        public string HomeWorkStudentFile_Path { get; set; }
        public string HomeWorkStudentFile_MimeType { get; set; }
    }
}
