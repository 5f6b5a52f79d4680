/*
 * Flat read model pairing one online exam holding with its class, plus course, course group, term,
 * department, branch and exam display values. It only stores values. The holding's begin and end
 * dates are non-nullable, while the class dates and the report time are nullable, and nothing here
 * checks that begin comes before end.
 */
namespace Solmedex.Model.Views
{
    public class TeacherOnlineExams
    {
        public long Class_ID { get; set; }
        public int Class_Capacity { get; set; }
        public int Class_SessionCount { get; set; }
        public double Class_Duration { get; set; }
        public int Class_Sex { get; set; }
        public decimal Class_Salary { get; set; }
        public decimal Class_SessionSalary { get; set; }
        /// <summary>
        /// An unset non-nullable DateTime defaults to DateTime.MinValue, so a missing holding date
        /// shows as that value rather than null.
        /// </summary>
        public System.DateTime OnlineExamHolding_BeginDate { get; set; }
        public System.DateTime OnlineExamHolding_EndDate { get; set; }
        /// <summary>
        /// OnlineExamHolding_ReportDateTime stays null until something assigns it.
        /// </summary>
        public System.DateTime? OnlineExamHolding_ReportDateTime { get; set; }
        public System.DateTime? Class_BeginDate { get; set; }
        public System.DateTime? Class_MidTermDate { get; set; }
        public System.DateTime? Class_EndDate { get; set; }
        public System.DateTime? Class_ExamDate { get; set; }
        public long OnlineExamHolding_ID { get; set; }
        public long OnlineExamHolding_OnlineExam_Ref { get; set; }
        public long Class_Term_Ref { get; set; }
        public long Class_Branch_Ref { get; set; }
        public long Class_Department_Ref { get; set; }
        public long Class_Course_Ref { get; set; }
        public long Class_ClassType_Ref { get; set; }
        /// <summary>
        /// CourseGroup_ID is non-nullable here, so it reads 0 when no group value is assigned.
        /// </summary>
        public long CourseGroup_ID { get; set; }
        public string OnlineExamHolding_Description { get; set; }
        public string Class_Title { get; set; }
        public string Class_Property { get; set; }
        public string Class_Description { get; set; }
        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        public string CourseGroup_Name { get; set; }
        public string ClassType_Name { get; set; }
        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
        public string Department_Name { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }
        public string OnlineExam_Name { get; set; }
        /// <summary>
        /// OnlineExam_Price is decimal, the same type as Class_Salary, so the two combine without
        /// conversion.
        /// </summary>
        public decimal OnlineExam_Price { get; set; }
    }
}
