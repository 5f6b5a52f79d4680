/*
 * Holds one question type's ID and name.
 */
namespace Solmedex.Model.Tables
{
    public class Por_QuestionType
    {
        public long QuestionType_ID { get; set; }
        public string QuestionType_Name { get; set; }
    }
}
