/*
 * Wide property row that joins Registration_ fields with class, course, student, teacher, branch,
 * term and user fields, plus two read-only display properties. TeacherFullName joins the teacher's
 * first and last names. Course_name_ClassCode puts the class reference in parentheses before the
 * course name, or returns a fixed Persian label when that reference is 0. Both read the stored
 * fields on each access, so they reflect later property changes.
 */
using System;
using System.Security;

using System;

namespace Solmedex.Model.Views
{
    public class Registration
    {

        public Int64 Registration_ID { get; set; }

        public Int64 Registration_Class_Ref { get; set; }

        public Int64 Registration_Student_Ref { get; set; }

        public DateTime Registration_RegDate { get; set; }

        public Decimal Registration_Salary { get; set; }

        public Decimal Registration_SessionSalary { get; set; }

        public Int32 Registration_SessionCount { get; set; }

        public Boolean Registration_Canceled { get; set; }

        /// <summary>
        /// Nullable cancel date; Registration_Canceled is a separate Boolean, and this class does
        /// not keep the two consistent.
        /// </summary>
        public DateTime? Registration_CancelDate { get; set; }

        public String Registration_CancelDesc { get; set; }

        public Decimal Registration_CancelWage { get; set; }

        public String Registration_Description { get; set; }

        public Int32 Registration_Tax { get; set; }

        public Int32 Registration_ForceTax { get; set; }

        public Int64? Registration_User_Ref { get; set; }

        public Int64? Registration_Exam_Ref { get; set; }

        public Int64? Registration_ExamScore_Ref { get; set; }

        public Int64? Registration_ExamSession_Ref { get; set; }

        /// <summary>
        /// Registration_Score and Registration_Unit are Single, so they hold binary floating-point
        /// values rather than exact decimals.
        /// </summary>
        public Single Registration_Score { get; set; }

        public Boolean Registration_Suspended { get; set; }

        public Boolean Registration_IsCompany { get; set; }

        /// <summary>
        /// Registration_Ok, Registration_FromWeb and Registration_TaxSuccess are plain Booleans
        /// with no logic tied to them here.
        /// </summary>
        public Boolean Registration_Ok { get; set; }

        public Boolean Registration_FromWeb { get; set; }

        public Decimal Registration_OrgSalary { get; set; }

        public Single Registration_Unit { get; set; }

        public String Registration_TeacherDesc { get; set; }

        public String Registration_TaxID { get; set; }

        public String Registration_TaxRefNo { get; set; }

        public String Registration_TaxUID { get; set; }

        public Boolean Registration_TaxSuccess { get; set; }

        /// <summary>
        /// Money fields below are stored as given; Registration_FinalSalary is not computed here
        /// from the salary, discount, paid or remain values.
        /// </summary>
        public Decimal Registration_Remain { get; set; }

        public Decimal Registration_Return { get; set; }

        public Decimal Registration_Paid { get; set; }

        public Decimal Registration_Stuff { get; set; }

        public Decimal Registration_Discount { get; set; }

        public Decimal Registration_FinalSalary { get; set; }

        /// <summary>
        /// A Char holds one UTF-16 unit; no set of allowed codes is checked here.
        /// </summary>
        public Char Registration_Condition { get; set; }

        public Int64 Registration_RankInClass { get; set; }

        /// <summary>
        /// Non-nullable DateTime, unlike Registration_ExamSession_Ref above, so a row with no exam
        /// session still has a date, DateTime.MinValue if never set.
        /// </summary>
        public DateTime ExamSession_Date { get; set; }

        public String Class_Title { get; set; }

        public String Class_Property { get; set; }

        public DateTime? Class_BeginDate { get; set; }

        public DateTime? Class_MidTermDate { get; set; }

        public DateTime? Class_EndDate { get; set; }

        public DateTime? Class_ExamDate { get; set; }

        public Int32 Class_Capacity { get; set; }

        public Int32 Class_SessionCount { get; set; }

        public Double Class_Duration { get; set; }

        public Decimal Class_Salary { get; set; }

        public Decimal Class_SessionSalary { get; set; }

        public String Class_Description { get; set; }

        public Int32 Class_Sex { get; set; }

        public Int64 Class_Department_Ref { get; set; }

        public Int64 Class_Term_Ref { get; set; }

        public Int64 Class_Course_Ref { get; set; }

        public Int64 Class_ClassType_Ref { get; set; }

        public String Class_Times { get; set; }

        public String Class_Rooms { get; set; }

        public Int64 CourseGroup_ID { get; set; }

        public String CourseGroup_Name { get; set; }

        public String CourseGroup_LName { get; set; }

        public String ClassType_Name { get; set; }

        public String ClassType_LName { get; set; }

        public String Course_Name { get; set; }

        public String Course_LName { get; set; }

        public String Student_NCode { get; set; }

        public String Student_FName { get; set; }

        public String Student_LName { get; set; }

        public String Student_LFName { get; set; }

        public String Student_LLName { get; set; }

        public String Student_Picture { get; set; }

        public String Student_Father { get; set; }

        public String Student_Mother { get; set; }

        public String Student_FatherJob { get; set; }

        public String Student_MotherJob { get; set; }

        public String Student_Code { get; set; }

        public Int64 Student_RegType_Ref { get; set; }

        public String Student_Phone { get; set; }

        public String Student_Mobile { get; set; }

        public String Student_FatherPhone { get; set; }

        public String Student_MotherMobile { get; set; }

        public String Student_ShSh { get; set; }

        public String Student_University { get; set; }

        public String Student_Email { get; set; }

        public Guid? Student_UserID { get; set; }

        public DateTime? Student_BirthDay { get; set; }

        public String Province_Name { get; set; }

        public String City_Name { get; set; }

        public String Education_Name { get; set; }

        public String Diploma_Name { get; set; }

        public String MarketingType_Name { get; set; }

        public String Department_Name { get; set; }

        public String Department_LName { get; set; }

        public Int64 Class_Branch_Ref { get; set; }

        public Int64 Teacher_ID { get; set; }

        public String Teacher_Code { get; set; }

        public String Teacher_NCode { get; set; }

        public String Teacher_Picture { get; set; }

        public String Teacher_FName { get; set; }

        public String Teacher_LName { get; set; }

        public String Teacher_LFName { get; set; }

        public String Teacher_LLName { get; set; }

        /// <summary>
        /// Both user ids in this class are Guid? and may be null.
        /// </summary>
        public Guid? Teacher_UserID { get; set; }

        public String Branch_Name { get; set; }

        public String Branch_LName { get; set; }

        public String Term_Name { get; set; }

        public String Term_LName { get; set; }

        public Boolean Term_IsCurrent { get; set; }

        public String User_FName { get; set; }

        public String User_LName { get; set; }

        public Int64? Transfer_Class_Ref { get; set; }

        public Int32 Document_Number { get; set; }

        /// <summary>
        /// RegTrend_ID, ScoreTrend_ID and OrgLevel_ID are non-nullable, so unset ones read 0.
        /// </summary>
        public Int64 RegTrend_ID { get; set; }

        public Int64 ScoreTrend_ID { get; set; }

        public Int64 OrgLevel_ID { get; set; }



        /// <summary>
        /// Uses string.Format with a space between the two parts; a null name formats as empty
        /// text, so FName "A" with LName "B" gives "A B", and with LName null gives "A " with a
        /// trailing space.
        /// </summary>
        public string TeacherFullName { get { return string.Format("{0} {1}", Teacher_FName, Teacher_LName); } }

        /// <summary>
        /// A Registration_Class_Ref of 0 returns a fixed Persian label instead of a code; otherwise
        /// ref 15 with Course_Name "X" gives "(15)X" with no space, and a null Course_Name leaves
        /// just "(15)".
        /// </summary>
        public string Course_name_ClassCode
        {
            get
            {
                if (this.Registration_Class_Ref == 0)
                {
                    return "همه کلاس ها";
                }

                return "(" + Registration_Class_Ref.ToString() + ")" + this.Course_Name;
            }
        }
    }
}
