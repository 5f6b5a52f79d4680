/*
 * Combines a registration with its class, course, student, department, branch, course group, class
 * type, teacher, term and online-room user fields in one flat object, grouped into regions. It is
 * a pure data holder: no member validates or derives a value, so amounts such as
 * Registration_Remain, Registration_Paid and Registration_FinalSalary are only what was assigned.
 * The SkyUsers region is nullable, so a registration with no linked user still fits in the type.
 */
using System;

namespace Solmedex.Model.Views
{
    public class RegistrationSkyUser
    {
        #region Registrations

        public long Registration_ID { get; set; }
        public long Registration_Class_Ref { get; set; }
        public long Registration_Student_Ref { get; set; }
        public DateTime Registration_RegDate { get; set; }
        public decimal Registration_Salary { get; set; }
        public decimal Registration_SessionSalary { get; set; }
        public int Registration_SessionCount { get; set; }
        public bool Registration_Canceled { get; set; }
        /// <summary>
        /// Nullable cancel date kept beside the Registration_Canceled flag; nothing here keeps the
        /// two in step.
        /// </summary>
        public DateTime? Registration_CancelDate { get; set; }
        public string Registration_CancelDesc { get; set; }
        public decimal Registration_CancelWage { get; set; }
        public string Registration_Description { get; set; }
        public int Registration_Tax { get; set; }
        public int Registration_ForceTax { get; set; }
        public long? Registration_User_Ref { get; set; }
        public long? Registration_Exam_Ref { get; set; }
        public long? Registration_ExamScore_Ref { get; set; }
        /// <summary>
        /// float here, where RegistrationFinancial and RegistrationStudent use double; assigning
        /// those doubles into these members needs an explicit cast and loses digits past about the
        /// seventh significant one.
        /// </summary>
        public float Registration_Score { get; set; }
        public bool Registration_Suspended { get; set; }
        public bool Registration_IsCompany { get; set; }
        /// <summary>
        /// Registration_Ok and Registration_FromWeb are plain flags that default to false and are
        /// never set by this type.
        /// </summary>
        public bool Registration_Ok { get; set; }
        public bool Registration_FromWeb { get; set; }
        public decimal Registration_OrgSalary { get; set; }
        public float Registration_Unit { get; set; }
        public decimal Registration_Remain { get; set; }
        public decimal Registration_Return { get; set; }
        public decimal Registration_Paid { get; set; }
        public decimal Registration_Stuff { get; set; }
        public decimal Registration_FinalSalary { get; set; }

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
        public long Class_Term_Ref { get; set; }
        public long Class_Course_Ref { get; set; }
        public long Class_ClassType_Ref { get; set; }
        public long CourseGroup_ID { get; set; }

        #endregion

        #region Course

        public string Course_Name { get; set; }
        public string Course_LName { get; set; }

        #endregion

        #region Student

        public string Student_NCode { get; set; }
        public string Student_FName { get; set; }
        public string Student_LName { get; set; }
        public string Student_LFName { get; set; }
        public string Student_LLName { get; set; }
        public string Student_Picture { get; set; }
        public string Student_Father { get; set; }
        public string Student_Code { get; set; }
        public string Student_Phone { get; set; }
        public string Student_Mobile { get; set; }

        #endregion

        #region AcDepartment

        public string Department_Name { get; set; }

        #endregion

        #region Company1

        /// <summary>
        /// Class_Branch_Ref is a non-nullable long here, while Scores declares it long?, so mapping
        /// from that view needs a null check or a default.
        /// </summary>
        public long Class_Branch_Ref { get; set; }

        #endregion

        #region CourseGroup

        public string CourseGroup_Name { get; set; }

        #endregion

        #region ClassType

        public string ClassType_Name { get; set; }

        #endregion

        #region Users

        public long Teacher_ID { get; set; }
        public string Teacher_Code { get; set; }
        public string Teacher_NCode { get; set; }
        public string Teacher_Picture { get; set; }
        public string Teacher_FName { get; set; }
        public string Teacher_LName { get; set; }
        public string Teacher_LFName { get; set; }
        public string Teacher_LLName { get; set; }

        #endregion

        #region Company0

        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }

        #endregion

        #region Term

        public string Term_Name { get; set; }
        public string Term_LName { get; set; }

        #endregion

        #region SkyUsers

        /// <summary>
        /// Both are nullable so a registration without a matching user row can still be
        /// represented; check HasValue before using either as a key.
        /// </summary>
        public long? SkyUser_ID { get; set; }
        public long? SkyUser_User_ID { get; set; }

        #endregion
    }
}
