/*
 * Course row with names, salary figures, a session count, a double duration and a description;
 * nothing here derives one salary value from another.
 */
namespace Solmedex.Model.Tables
{
    public class Edu_Course
    {
        public long Course_ID { get; set; }
        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        public decimal Course_Salary { get; set; }
        public decimal Course_SalaryPerSession { get; set; }
        public int Course_SessionCount { get; set; }
        public double Course_Duration { get; set; }
        public decimal Course_ForceSalary { get; set; }
        public string Course_Description { get; set; }
    }
}
