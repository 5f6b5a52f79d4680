/*
 * Score for a free-exam detail reference and an exam-score reference, with a double score plus a
 * copied score name, order and double top score.
 */
namespace Solmedex.Model.Tables
{
    public class Edu_FreeExamScore
    {
        public long FreeExamScore_ID { get; set; }
        public long FreeExamScore_FreeExamDtl_Ref { get; set; }
        public long FreeExamScore_ExamScore_Ref { get; set; }
        public double FreeExamScore_Score { get; set; }

        public string ExamScore_Name { get; set; }
        public string ExamScore_LName { get; set; }
        public int ExamScore_Order { get; set; }
        public double ExamScore_TopOfScore { get; set; }
    }
}
