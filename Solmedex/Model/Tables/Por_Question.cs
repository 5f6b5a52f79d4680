/*
 * Holds one question's text with its group ID and type ID. Both are required longs that read 0
 * when unset.
 */
namespace Solmedex.Model.Tables
{
    public class Por_Question
    {
        public long Question_ID { get; set; }
        public long Question_QuestionGroup_Ref { get; set; }
        public long Question_QuestionType_Ref { get; set; }
        public string Question_Text { get; set; }
    }
}
