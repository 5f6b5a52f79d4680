/*
 * One past course of a customer. Dates, score and duration are stored as strings, so this class
 * does not validate them and they cannot be compared as dates or numbers. isNew is initialised to
 * false.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_EducationHistory
    {
        public long EducationHistory_ID { get; set; }
        public long EducationHistory_Customer_Ref { get; set; }
        public string EducationHistory_Course { get; set; }
        public string EducationHistory_University { get; set; }
        public string EducationHistory_Teacher { get; set; }
        public string EducationHistory_BeginDate { get; set; }
        public string EducationHistory_EndDate { get; set; }
        public string EducationHistory_Score { get; set; }
        public string EducationHistory_Diploma { get; set; }
        public string EducationHistory_Duration { get; set; }
        public bool isNew { get; set; } = false;
    }
}
