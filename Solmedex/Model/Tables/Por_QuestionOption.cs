/*
 * Holds one option's text and the ID of its question.
 */
namespace Solmedex.Model.Tables
{
    public class Por_QuestionOption
    {
        public long QuestionOption_ID { get; set; }
        public long QuestionOption_Question_Ref { get; set; }
        public string QuestionOption_Text { get; set; }
    }
}
