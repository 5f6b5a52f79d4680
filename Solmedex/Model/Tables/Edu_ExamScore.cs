/*
 * Score component of an exam, linked through ExamScore_Exam_Ref. It has an order, a top score, a
 * byte type, a final-score flag and formula texts.
 */
namespace Solmedex.Model.Tables
{
    public class Edu_ExamScore
    {
        public long ExamScore_ID { get; set; }
        public long ExamScore_Exam_Ref { get; set; }
        public string ExamScore_Name { get; set; }
        public string ExamScore_LName { get; set; }
        public int ExamScore_Order { get; set; }
        /// <summary>
        /// This is a float, while Edu_FreeExamScore keeps its copy of the top score as a double.
        /// </summary>
        public float ExamScore_TopOfScore { get; set; }
        public byte ExamScore_Type { get; set; }
        public bool ExamScore_FinalScore { get; set; }
        public string ExamScore_CalcParam { get; set; }
        public string ExamScore_Formula { get; set; }
        public string ExamScore_FormulaDesc { get; set; }
    }
}
