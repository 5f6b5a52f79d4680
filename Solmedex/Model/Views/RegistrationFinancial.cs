/*
 * Holds one registration's financial picture as a flat set of settable properties: dates, counts
 * and money amounts, alongside class, course, department, term, branch, student and teacher
 * fields, each prefixed with the entity it belongs to. No member computes anything. Every value,
 * including Tax, ForceTax and Registration_FinalSalary, must be filled in by whatever builds the
 * object, so the amounts are only as consistent as that source. Money is held as decimal, while
 * Class_Duration, Registration_Score and Registration_Unit are double.
 */
using System;

namespace Solmedex.Model.Views
{
    public class RegistrationFinancial
    {
        public DateTime Registration_RegDate { get; set; }
        /// <summary>
        /// Nullable, unlike Registration_RegDate, so a registration can carry no cancel date;
        /// Registration_Canceled is a separate bool, and nothing here ties the two together.
        /// </summary>
        public DateTime? Registration_CancelDate { get; set; }
        public int Registration_SessionCount { get; set; }
        /// <summary>
        /// Registration_Tax and Registration_ForceTax are ints, distinct from the decimal Tax and
        /// ForceTax further down; no code here converts between them.
        /// </summary>
        public int Registration_Tax { get; set; }
        public int Registration_ForceTax { get; set; }

        public int Class_Capacity { get; set; }
        public int Class_SessionCount { get; set; }
        public double Class_Duration { get; set; }
        public int Class_Sex { get; set; }

        public decimal Registration_Salary { get; set; }
        public decimal Registration_SessionSalary { get; set; }
        public decimal Registration_CancelWage { get; set; }
        public decimal Registration_OrgSalary { get; set; }
        public string Registration_TeacherDesc { get; set; }

        public decimal Class_Salary { get; set; }
        public decimal Class_SessionSalary { get; set; }

        /// <summary>
        /// Registration_FinalSalary, Registration_Return, Registration_Remain,
        /// Registration_Discount and Registration_Stuff are plain stored amounts; none is derived
        /// here from Registration_Salary or from each other.
        /// </summary>
        public decimal Registration_FinalSalary { get; set; }
        public decimal Registration_Return { get; set; }
        public decimal Registration_Remain { get; set; }
        public decimal Registration_Discount { get; set; }
        public decimal Registration_Stuff { get; set; }
        public decimal Tax { get; set; }
        public decimal ForceTax { get; set; }

        public decimal DetailedPrice { get; set; }

        public DateTime? Class_BeginDate { get; set; }
        public DateTime? Class_MidTermDate { get; set; }
        public DateTime? Class_EndDate { get; set; }
        public DateTime? Class_ExamDate { get; set; }

        /// <summary>
        /// These are double here but float in RegistrationSkyUser and Scores. Copying from those
        /// types is an implicit widening, while copying back needs an explicit cast that can drop
        /// digits.
        /// </summary>
        public double Registration_Score { get; set; }
        public double Registration_Unit { get; set; }
        public bool Registration_Canceled { get; set; }
        public bool Registration_Suspended { get; set; }
        public bool Registration_IsCompany { get; set; }

        public long Registration_ID { get; set; }
        public long Registration_Class_Ref { get; set; }
        public long Registration_Student_Ref { get; set; }
        /// <summary>
        /// Reference fields declared long? may be absent, while the other references are
        /// non-nullable and read as 0 when never set.
        /// </summary>
        public long? Registration_User_Ref { get; set; }
        public long? Registration_Exam_Ref { get; set; }
        public long? Registration_ExamScore_Ref { get; set; }
        public long? Registration_ExamSession_Ref { get; set; }
        public long Class_Term_Ref { get; set; }
        public long Class_Department_Ref { get; set; }
        public long Class_Course_Ref { get; set; }
        public long Cash_PaymentType_Ref { get; set; }

        public string Registration_CancelDesc { get; set; }
        public string Registration_Description { get; set; }
        public string Class_Title { get; set; }
        public string Class_Property { get; set; }
        public string Class_Description { get; set; }
        public string Course_Name { get; set; }
        public string Department_Name { get; set; }

        public long Class_Branch_Ref { get; set; }
        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }

        public string Student_Picture { get; set; }
        public string Student_Code { get; set; }
        public string Course_LName { get; set; }
        public string Student_NCode { get; set; }
        public string Student_FName { get; set; }
        public string Student_LName { get; set; }
        public string Student_LFName { get; set; }
        public string Student_LLName { get; set; }
        public Guid Student_UserID { get; set; }
        public string Student_Phone { get; set; }
        public string Student_Mobile { get; set; }
        public string Student_FatherPhone { get; set; }
        public string Student_MotherMobile { get; set; }
        public string Student_Father { get; set; }
        public string Student_Address { get; set; }
        public decimal Student_HonestyPrice { get; set; }

        public long Teacher_ID { get; set; }
        public string Teacher_Code { get; set; }
        public string Teacher_NCode { get; set; }
        public string Teacher_Picture { get; set; }
        public string Teacher_FName { get; set; }
        public string Teacher_LName { get; set; }
        public string Teacher_LFName { get; set; }
        public string Teacher_LLName { get; set; }

        /// <summary>
        /// Does nothing beyond what the implicit constructor would, and keeps a public
        /// parameterless constructor available for object initializers and for generic code with a
        /// new() constraint.
        /// </summary>
        public RegistrationFinancial()
        {
        }
    }
}
