/*
 * Holds one score entry together with its exam-score definition and exam session date, plus the
 * registration, class, course, department, term, course group, class type, branch, student and
 * teacher fields it relates to, grouped into regions. The type only stores values:
 * ExamScore_Formula and ExamScore_CalcParam are kept as text and nothing here evaluates them, and
 * Score_Score is not checked against ExamScore_TopOfScore. Score_Registration_Ref and
 * Registration_ID are separate members, so keeping them in agreement is up to whoever fills the
 * object.
 */
using System;

namespace Solmedex.Model.Views
{
    public class Scores
    {
        #region Score

        public long Score_ID { get; set; }
        public long Score_Registration_Ref { get; set; }
        public long Score_Exam_Ref { get; set; }
        /// <summary>
        /// Score_ExamScore_Ref and Score_ExamSession_Ref are non-nullable here, while the matching
        /// Registration_ExamScore_Ref and Registration_ExamSession_Ref below are long?, so a score
        /// row always carries a value and reads 0 if it was never set.
        /// </summary>
        public long Score_ExamScore_Ref { get; set; }
        public long Score_ExamSession_Ref { get; set; }
        /// <summary>
        /// double, whereas ExamScore_TopOfScore and Registration_Score are float, so comparing them
        /// mixes precisions: 0.1f widens to 0.100000001490116 rather than 0.1.
        /// </summary>
        public double Score_Score { get; set; }

        #endregion

        #region ExamScore

        public string ExamScore_Name { get; set; }
        public string ExamScore_LName { get; set; }
        public bool ExamScore_FinalScore { get; set; }
        public float ExamScore_TopOfScore { get; set; }
        public int ExamScore_Order { get; set; }
        /// <summary>
        /// byte, so it holds 0 to 255; assigning an int needs an explicit cast, which wraps
        /// out-of-range values in an unchecked context, so 256 becomes 0.
        /// </summary>
        public byte ExamScore_Type { get; set; }
        public string ExamScore_CalcParam { get; set; }
        public string ExamScore_Formula { get; set; }
        public string ExamScore_FormulaDesc { get; set; }

        #endregion

        #region ExamSession

        /// <summary>
        /// Non-nullable, so an unset session date reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime ExamSession_Date { get; set; }

        #endregion

        #region Registration

        public long Registration_ID { get; set; }
        public long Registration_Class_Ref { get; set; }
        public long Registration_Student_Ref { get; set; }
        public DateTime Registration_RegDate { get; set; }
        public decimal Registration_Salary { get; set; }
        public decimal Registration_SessionSalary { get; set; }
        public int Registration_SessionCount { get; set; }
        public bool Registration_Canceled { get; set; }
        public DateTime? Registration_CancelDate { get; set; }
        public string Registration_CancelDesc { get; set; }
        public decimal Registration_CancelWage { get; set; }
        public string Registration_Description { get; set; }
        public int Registration_Tax { get; set; }
        public int Registration_ForceTax { get; set; }
        public long? Registration_User_Ref { get; set; }
        public long? Registration_Exam_Ref { get; set; }
        public long? Registration_ExamScore_Ref { get; set; }
        public long? Registration_ExamSession_Ref { get; set; }
        public float Registration_Score { get; set; }
        public bool Registration_Suspended { get; set; }
        public bool Registration_IsCompany { get; set; }
        public decimal Registration_OrgSalary { get; set; }
        public float Registration_Unit { get; set; }

        #endregion

        #region Class

        public string Class_Title { get; set; }
        public string Class_Property { get; set; }
        public DateTime? Class_BeginDate { get; set; }
        public DateTime? Class_MidTermDate { get; set; }
        public DateTime? Class_EndDate { get; set; }
        public DateTime? Class_ExamDate { get; set; }
        public int Class_Capacity { get; set; }
        public int Class_SessionCount { get; set; }
        public double Class_Duration { get; set; }
        public decimal Class_Salary { get; set; }
        public decimal Class_SessionSalary { get; set; }
        public string Class_Description { get; set; }
        public int Class_Sex { get; set; }
        /// <summary>
        /// Class_Branch_Ref is long? here but long in the other registration views.
        /// </summary>
        public long? Class_Branch_Ref { get; set; }
        public long Class_Term_Ref { get; set; }
        public long Class_Department_Ref { get; set; }
        public long Class_Course_Ref { get; set; }

        #endregion

        #region Course

        public string Course_Name { get; set; }
        public string Course_LName { get; set; }

        #endregion

        #region AcDepartment

        public string Department_Name { get; set; }
        public string Department_LName { get; set; }

        #endregion

        #region Term

        public string Term_Name { get; set; }
        public string Term_LName { get; set; }

        #endregion

        #region Class_Branch

        /// <summary>
        /// This region holds the class type reference and CourseGroup_ID; the branch reference
        /// itself sits at the end of the Class region.
        /// </summary>
        public long Class_ClassType_Ref { get; set; }
        public long CourseGroup_ID { get; set; }

        #endregion

        #region Company

        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }

        #endregion

        #region Student

        public string Student_NCode { get; set; }
        public string Student_FName { get; set; }
        public string Student_LName { get; set; }
        public string Student_LFName { get; set; }
        public string Student_LLName { get; set; }
        public string Student_Picture { get; set; }
        public string Student_Code { get; set; }
        public string Student_Father { get; set; }

        #endregion

        #region CourseGroup

        public string CourseGroup_Name { get; set; }
        public string CourseGroup_LName { get; set; }

        #endregion

        #region ClassType

        public string ClassType_Name { get; set; }
        public string ClassType_LName { get; set; }

        #endregion

        #region Teacher

        public long Teacher_ID { get; set; }
        public string Teacher_NCode { get; set; }
        public string Teacher_Picture { get; set; }
        public string Teacher_FName { get; set; }
        public string Teacher_LName { get; set; }
        public string Teacher_LFName { get; set; }
        public string Teacher_LLName { get; set; }

        #endregion

        /// <summary>
        /// Empty; it keeps a public parameterless constructor available for code that creates
        /// instances without arguments.
        /// </summary>
        public Scores()
        {
        }
    }
}
