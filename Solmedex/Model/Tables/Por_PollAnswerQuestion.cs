/*
 * Holds one question's answer inside a poll response: an optional chosen option ID and a text
 * value. The class allows either one, both, or neither.
 */
namespace Solmedex.Model.Tables
{
    public class Por_PollAnswerQuestion
    {
        public long PollAnswerQuestion_ID { get; set; }
        public long PollAnswerQuestion_PollAnswer_Ref { get; set; }
        public long PollAnswerQuestion_PollQuestion_Ref { get; set; }
        public long? PollAnswerQuestion_PollQuestionOption_Ref { get; set; }
        public string PollAnswerQuestion_Text { get; set; }
    }
}
