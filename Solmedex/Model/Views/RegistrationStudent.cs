/*
 * Describes one registration from the student's side: money amounts, class dates, exam and score
 * references, status flags, ranking and count fields, and the names of the class, course, teacher,
 * term, department and exam. Every member except TeacherFullName is a stored, settable value with
 * no logic. TeacherFullName is the only computed member and is rebuilt from the teacher name parts
 * on each read.
 */
using System;

namespace Solmedex.Model.Views
{
    public class RegistrationStudent
    {
        public DateTime Registration_RegDate { get; set; }
        public DateTime? Registration_CancelDate { get; set; }
        public int Registration_SessionCount { get; set; }
        public int Registration_Tax { get; set; }
        public int Registration_ForceTax { get; set; }

        /// <summary>
        /// RankInClass and OtherExamCount are plain ints set from outside; nothing here computes
        /// them from scores.
        /// </summary>
        public int RankInClass { get; set; }
        public int OtherExamCount { get; set; }

        public decimal Registration_Salary { get; set; }
        public decimal Registration_SessionSalary { get; set; }
        public decimal Registration_CancelWage { get; set; }
        public decimal Registration_OrgSalary { get; set; }
        public decimal Registration_Discount { get; set; }
        public decimal Registration_FinalSalary { get; set; }
        /// <summary>
        /// CancelWage is a separate member from Registration_CancelWage above; both exist, and
        /// neither is copied into the other.
        /// </summary>
        public decimal CancelWage { get; set; }

        public decimal Registration_Paid { get; set; }
        public decimal Registration_Remain { get; set; }
        public decimal Registration_Return { get; set; }
        public decimal Registration_Stuff { get; set; }
        public decimal Tax { get; set; }
        public decimal ForceTax { get; set; }

        public int Class_SessionCount { get; set; }
        public DateTime? Class_BeginDate { get; set; }
        public DateTime? Class_MidTermDate { get; set; }
        public DateTime? Class_EndDate { get; set; }
        public DateTime? Class_ExamDate { get; set; }

        public double Registration_Score { get; set; }
        public double Registration_Unit { get; set; }
        public bool Registration_Canceled { get; set; }
        public bool Registration_Suspended { get; set; }
        public bool Registration_IsCompany { get; set; }
        public bool Registration_Ok { get; set; }
        public bool Registration_ScoreConfirmed { get; set; }
        public string Registration_TeacherDesc { get; set; }
        /// <summary>
        /// HasDue, HasStuff and HasEduContent are stored flags that default to false; they are not
        /// derived from Registration_Remain, Registration_Stuff or Class_EduDescription.
        /// </summary>
        public bool HasDue { get; set; }
        public bool HasStuff { get; set; }
        public bool HasEduContent { get; set; }

        /// <summary>
        /// Row is nullable, so an unset instance reads null rather than 0.
        /// </summary>
        public long? Row { get; set; }
        public long Registration_ID { get; set; }
        public long Registration_Class_Ref { get; set; }
        public long Registration_Student_Ref { get; set; }
        public long? Registration_User_Ref { get; set; }
        public long? Registration_Exam_Ref { get; set; }
        public long Class_Branch_Ref { get; set; }
        /// <summary>
        /// Teacher_ID is long? here, though the other views in this namespace declare it long, so
        /// copying into those requires handling the null case.
        /// </summary>
        public long? Teacher_ID { get; set; }
        public long? Registration_ExamScore_Ref { get; set; }
        public long? Registration_ExamSession_Ref { get; set; }

        public long Class_ID { get; set; }
        public long Class_Department_Ref { get; set; }
        public long Class_Term_Ref { get; set; }
        public long Class_Course_Ref { get; set; }
        public long Class_ClassType_Ref { get; set; }
        public long CourseGroup_ID { get; set; }

        public string Center_Title { get; set; }
        public string Registration_CancelDesc { get; set; }
        public string Registration_Description { get; set; }
        public string ClassType_Name { get; set; }
        public string CourseGroup_Name { get; set; }
        public string Class_Title { get; set; }
        public string Class_Property { get; set; }
        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        public string Teacher_NCode { get; set; }
        public string Teacher_FName { get; set; }
        public string Teacher_LName { get; set; }
        public string Teacher_LFName { get; set; }
        public string Teacher_LLName { get; set; }
        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
        public bool Term_IsCurrent { get; set; }
        public string Department_Name { get; set; }
        public string Department_LName { get; set; }
        public string Exam_Name { get; set; }
        public string Exam_LName { get; set; }
        public string Teacher_Code { get; set; }
        public string Class_EduDescription { get; set; }
        public string Registration_Condition { get; set; }
        /// <summary>
        /// Read-only and recomputed on every read: string.Format puts two spaces between first and
        /// last name and turns a null part into an empty string, so "X" and null give "X  " with
        /// trailing spaces. It has no setter, so it cannot be assigned.
        /// </summary>
        public string TeacherFullName => string.Format("{0}  {1}", Teacher_FName, Teacher_LName);

        public RegistrationStudent()
        {
        }
    }
}
