/*
 * Flat read model for one class paired with one of its teacher assignments. It puts class data,
 * ClassTeacherRel_ payment settings, display names, and per-class counts and sums side by side. It
 * only stores values: every count, total and price is filled by whatever code builds it, and no
 * property is computed from another here.
 */
namespace Solmedex.Model.Views
{
    public class TeacherClassSessionsSalary
    {
        public long Class_ID { get; set; }
        public long Class_Term_Ref { get; set; }
        public long Class_Department_Ref { get; set; }
        public long Class_Course_Ref { get; set; }
        public long Class_ClassType_Ref { get; set; }

        public string Class_Property { get; set; }
        public string Class_Title { get; set; }
        public System.DateTime? Class_BeginDate { get; set; }
        public System.DateTime? Class_MidTermDate { get; set; }
        public System.DateTime? Class_EndDate { get; set; }
        public System.DateTime? Class_ExamDate { get; set; }

        public int Class_Sex { get; set; }
        public int Class_Capacity { get; set; }
        public int Class_SessionCount { get; set; }

        /// <summary>
        /// Class_Duration is a double while the salary fields are decimal, so arithmetic mixing
        /// them needs an explicit conversion in C#.
        /// </summary>
        public double Class_Duration { get; set; }
        
        public string Class_Description { get; set; }
        public string Class_EduDescription { get; set; }
        public decimal Class_Salary { get; set; }
        public decimal Class_SessionSalary { get; set; }
        public bool Class_Closed { get; set; }
        public int Class_RollPrintCount { get; set; }
        public int Class_AllowedAbsentCount { get; set; }
        public bool Class_StudentShow { get; set; }
        public bool Class_GuestShow { get; set; }
        /// <summary>
        /// Class_ForceSalary sits beside Class_Salary and Class_SessionSalary, and nothing here
        /// chooses among them.
        /// </summary>
        public decimal Class_ForceSalary { get; set; }

        public long ClassTeacherRel_ID { get; set; }
        public long ClassTeacherRel_Class_Ref { get; set; }
        public long ClassTeacherRel_Teacher_Ref { get; set; }
        public decimal ClassTeacherRel_Payment { get; set; }
        public int ClassTeacherRel_PaymentType { get; set; }
        public bool ClassTeacherRel_MainTeacher { get; set; }
        /// <summary>
        /// ClassTeacherRel_PaymentPercent is a float while ClassTeacherRel_Payment is a decimal, so
        /// combining them needs an explicit cast such as (decimal)ClassTeacherRel_PaymentPercent.
        /// </summary>
        public float ClassTeacherRel_PaymentPercent { get; set; }

        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string CustomerBranchRel_Code { get; set; }

        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
        public string Department_Name { get; set; }
        public string Department_LName { get; set; }
        public string ClassType_Name { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }

        /// <summary>
        /// AllSession and AllSessionHeld are stored independently of Class_SessionCount and
        /// SessionHeld, and nothing here keeps them consistent.
        /// </summary>
        public int AllSession { get; set; }
        public int RegisteredStudentsCount { get; set; }

        public int SessionHeld { get; set; }
        public int AllSessionHeld { get; set; }

        /// <summary>
        /// SessionCleared is a long while SessionHeld is an int. Comparing them widens the int
        /// implicitly, but assigning SessionCleared to an int needs a cast.
        /// </summary>
        public long SessionCleared { get; set; }
        public decimal SessionClearedPrice { get; set; }
        public decimal RegistrationPrice { get; set; }

        /// <summary>
        /// TeacherWork_SessionCount is an int here but a long on TeacherWorks, so copying from that
        /// class needs an explicit narrowing cast.
        /// </summary>
        public int TeacherWork_SessionCount { get; set; }
        public decimal TeacherWork_PayPrice { get; set; }
        /// <summary>
        /// Hours and minutes are separate ints. A total in minutes is Hour * 60 + Minute, so 2 and
        /// 30 give 150, and nothing here keeps Minute below 60.
        /// </summary>
        public int TeacherWork_Hour { get; set; }
        public int TeacherWork_Minute { get; set; }
    }
}
