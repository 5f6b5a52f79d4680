/*
 * Exam row holding an id and two name texts.
 */
namespace Solmedex.Model.Tables
{
    public class Edu_Exam
    {
        public long Exam_ID { get; set; }
        public string Exam_Name { get; set; }
        public string Exam_LName { get; set; }
    }
}
