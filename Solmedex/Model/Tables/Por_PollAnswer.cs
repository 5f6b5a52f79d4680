/*
 * Holds one submitted poll response: a required poll ID, optional customer, class-poll,
 * course-poll and branch IDs, and a date.
 */
namespace Solmedex.Model.Tables
{
    using System;

    public class Por_PollAnswer
    {
        public long PollAnswer_ID { get; set; }
        public long PollAnswer_Poll_Ref { get; set; }
        public long? PollAnswer_Customer_Ref { get; set; }
        public long? PollAnswer_ClassPollRel_Ref { get; set; }
        public long? PollAnswer_CoursePollRel_Ref { get; set; }
        public long? PollAnswer_Branch_Ref { get; set; }
        public DateTime PollAnswer_Date { get; set; }

        /// <summary>
        /// These Customer_ fields sit outside the PollAnswer_ prefix. They read null until
        /// assigned, whether or not PollAnswer_Customer_Ref is set.
        /// </summary>
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Customer_LFName { get; set; }
        public string Customer_LLName { get; set; }
        public string Customer_NCode { get; set; }
        public string Customer_Phone { get; set; }
        public string Customer_Mobile { get; set; }
    }
}
