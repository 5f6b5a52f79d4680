/*
 * Records a teacher and a grade on a date. The Session, Hour and Percent bools line up with
 * Pub_Grade's session price, hour price and percent fields, and nothing stops several of them
 * being true at once.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Pub_CustomerGradeRel
    {
        public long CustomerGradeRel_ID { get; set; }
        public long CustomerGradeRel_Teacher_Ref { get; set; }
        public long CustomerGradeRel_Grade_Ref { get; set; }
        public System.DateTime CustomerGradeRel_Date { get; set; }
        public bool CustomerGradeRel_Session { get; set; }
        public bool CustomerGradeRel_Hour { get; set; }
        public bool CustomerGradeRel_Percent { get; set; }
    }
}
