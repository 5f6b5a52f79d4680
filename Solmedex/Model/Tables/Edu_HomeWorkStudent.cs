/*
 * Links a homework reference to a student reference with a date, student and teacher descriptions
 * and a byte done code. HomeWorkStudent_DoneName and HasTeacherDesc are extra fields.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Edu_HomeWorkStudent
    {
        public long HomeWorkStudent_ID { get; set; }
        public long HomeWorkStudent_HomeWork_Ref { get; set; }
        public long HomeWorkStudent_Student_Ref { get; set; }
        public DateTime HomeWorkStudent_RegDate { get; set; }
        public string HomeWorkStudent_Student_Desc { get; set; }
        public string HomeWorkStudent_Teacher_Desc { get; set; }
        public byte HomeWorkStudent_Done { get; set; }

        public string HomeWorkStudent_DoneName { get; set; }
        public bool HasTeacherDesc { get; set; }
    }
}
