/*
 * Holds one option of a poll question with its title and an active flag.
 */
namespace Solmedex.Model.Tables
{
    public class Por_PollQuestionOption
    {
        public long PollQuestionOption_ID { get; set; }
        public long PollQuestionOption_PollQuestion_Ref { get; set; }
        public string PollQuestionOption_Title { get; set; }
        public bool PollQuestionOption_Active { get; set; }

        /// <summary>
        /// An int that reads 0 until assigned. Nothing in this class computes it.
        /// </summary>
        public int PollQuestionOption_Count { get; set; }
    }
}
