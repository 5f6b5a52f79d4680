/*
 * Homework row with class and teacher references, the homework text, a deadline and a registration
 * date; Course_Name and FooterIsVisible are extra fields.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Edu_HomeWork
    {
        public long HomeWork_ID { get; set; }
        public long HomeWork_Class_Ref { get; set; }
        public long HomeWork_Teacher_Ref { get; set; }
        public string HomeWork_HomeWork { get; set; }
        public DateTime HomeWork_Deadline { get; set; }
        public DateTime HomeWork_RegDate { get; set; }

        public string Course_Name { get; set; }
        public bool FooterIsVisible { get; set; }
    }
}
