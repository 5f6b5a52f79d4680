/*
 * Holds one help article: a title, a body, an active flag and separate student and teacher
 * visibility flags, under a required company ID and an optional branch ID.
 */
namespace Solmedex.Model.Tables
{
    public class Por_Help
    {
        public long Help_ID { get; set; }
        public long Help_Company_Ref { get; set; }
        public long? Help_Branch_Ref { get; set; }
        public string Help_Title { get; set; }
        public string Help_Body { get; set; }
        public bool Help_Active { get; set; }
        public bool Help_ShowStudent { get; set; }
        public bool Help_ShowTeacher { get; set; }
    }
}
