/*
 * Holds one poll question with its poll ID, title, a type code and active, IsLtr and ForTeacher
 * flags.
 */
namespace Solmedex.Model.Tables
{
    public class Por_PollQuestion
    {
        public long PollQuestion_ID { get; set; }
        public long PollQuestion_Poll_Ref { get; set; }
        public string PollQuestion_Title { get; set; }
        /// <summary>
        /// A byte, so only type codes 0 through 255 fit.
        /// </summary>
        public byte PollQuestion_Type { get; set; }
        public bool PollQuestion_Active { get; set; }
        public bool PollQuestion_IsLtr { get; set; }
        public bool PollQuestion_ForTeacher { get; set; }
    }
}
