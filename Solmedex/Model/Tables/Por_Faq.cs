/*
 * Holds one question-and-answer record with the asker's name and email, a confirmed flag and three
 * visibility flags.
 */
namespace Solmedex.Model.Tables
{
    using System;

    public class Por_Faq
    {
        public long Faq_ID { get; set; }
        public long Faq_Company_Ref { get; set; }
        public long? Faq_Branch_Ref { get; set; }
        public string Faq_Question { get; set; }
        public string Faq_Answer { get; set; }
        public bool Faq_Confirmed { get; set; }
        public DateTime Faq_Date { get; set; }
        public string Faq_FullName { get; set; }
        public string Faq_Email { get; set; }
        /// <summary>
        /// The three Show flags are separate bools, so any combination can be stored, including all
        /// false.
        /// </summary>
        public bool Faq_ShowWebsite { get; set; }
        public bool Faq_ShowStudent { get; set; }
        public bool Faq_ShowTeacher { get; set; }
    }
}
