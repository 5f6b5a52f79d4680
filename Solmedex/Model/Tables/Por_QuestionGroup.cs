/*
 * Holds one named question group under a required company ID and an optional branch ID.
 */
namespace Solmedex.Model.Tables
{
    public class Por_QuestionGroup
    {
        public long QuestionGroup_ID { get; set; }
        public long QuestionGroup_Company_Ref { get; set; }
        public long? QuestionGroup_Branch_Ref { get; set; }
        public string QuestionGroup_Name { get; set; }
    }
}
