/*
 * Holds one score row for a student's view: the score definition's name, order and top score, a
 * score analysis star count and texts, and class-wide MaxScore, MinScore and RankInClass, which
 * are stored values rather than computed here. ExamScore_TopOfScore is double in this type but
 * float in Scores.
 */
namespace Solmedex.Model.Views
{
    public class ScoresStudent
    {
        public int ExamScore_Order { get; set; }
        public int ScoreAnalyze_Star { get; set; }
        public int RankInClass { get; set; }

        public double Score_Score { get; set; }
        public double ExamScore_TopOfScore { get; set; }
         
        public double MaxScore { get; set; }
        public double MinScore { get; set; }

        public long Score_ID { get; set; }
        public long Score_Registration_Ref { get; set; }
        public long Score_Exam_Ref { get; set; }
        public long Score_ExamScore_Ref { get; set; }
        public long Score_ExamSession_Ref { get; set; }

        public string ExamScore_Name { get; set; }
        public string ExamScore_LName { get; set; }
        public string ScoreAnalyze_FaText { get; set; }
        public string ScoreAnalyze_EnText { get; set; }

        public ScoresStudent()
        {
        }
    }
}
