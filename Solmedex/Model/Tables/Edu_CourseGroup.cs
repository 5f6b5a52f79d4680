/*
 * Course group row; the department reference is nullable, so a group can have none.
 */
namespace Solmedex.Model.Tables
{
    public class Edu_CourseGroup
    {
        public long CourseGroup_ID { get; set; }
        public long? CourseGroup_Department_Ref { get; set; }
        public string CourseGroup_Name { get; set; }
        public string CourseGroup_LName { get; set; }
    }
}
