/*
 * Property-only row that carries PaymentDue_ fields alongside Registration_, Class_, Course_,
 * Term_, Branch_, Student_ and Teacher_ groups, so one object holds everything a caller reads for
 * an entry. Nothing is computed, and every value is whatever the code filling it assigned.
 */
using System;
using System.Security;

using System;

namespace Solmedex.Model.Views
{
    public class PaymentDue
    {
        public Int64 PaymentDue_ID { get; set; }

        public Int64 PaymentDue_Term_Ref { get; set; }

        /// <summary>
        /// Nullable, whereas Registration_ID and the other Registration_ fields are non-nullable
        /// value types, so a row with no registration link still holds whatever those fields were
        /// given, or their defaults (0, false, DateTime.MinValue).
        /// </summary>
        public Int64? PaymentDue_Registration_Ref { get; set; }

        public Int64 PaymentDue_Customer_Ref { get; set; }

        public DateTime PaymentDue_Date { get; set; }

        public Decimal PaymentDue_Amount { get; set; }

        /// <summary>
        /// PaymentDate and LastPaymentDate may be null, unlike PaymentDue_Date, which always holds
        /// a DateTime value.
        /// </summary>
        public DateTime? PaymentDue_PaymentDate { get; set; }

        public Int32 PaymentDue_Deferment { get; set; }

        /// <summary>
        /// Decimal amounts in this class are stored as given; no rounding or sum against
        /// Registration_Paid or Registration_Remain is done here.
        /// </summary>
        public Decimal PaymentDue_Penalty { get; set; }

        public DateTime? PaymentDue_LastPaymentDate { get; set; }

        public Int64 Registration_ID { get; set; }

        public Int64 Registration_Class_Ref { get; set; }

        public Int64 Registration_Student_Ref { get; set; }

        public DateTime Registration_RegDate { get; set; }

        public Decimal Registration_Salary { get; set; }

        public Decimal Registration_SessionSalary { get; set; }

        public Int32 Registration_SessionCount { get; set; }

        public Boolean Registration_Canceled { get; set; }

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

        public Single Registration_Score { get; set; }

        public Boolean Registration_Suspended { get; set; }

        public Boolean Registration_IsCompany { get; set; }

        public Decimal Registration_OrgSalary { get; set; }

        /// <summary>
        /// Single, so it holds a binary floating-point value rather than an exact decimal like the
        /// money fields.
        /// </summary>
        public Single Registration_Unit { get; set; }

        public Decimal Registration_FinalSalary { get; set; }

        public Decimal Registration_Paid { get; set; }

        public Decimal Registration_Remain { get; set; }

        public String Class_Title { get; set; }

        public String Class_Property { get; set; }

        /// <summary>
        /// The class dates are nullable, but Registration_RegDate is not.
        /// </summary>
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

        public Int64 Class_Term_Ref { get; set; }

        public Int64 Class_Course_Ref { get; set; }

        public Int64 Class_ClassType_Ref { get; set; }

        public Int64 CourseGroup_ID { get; set; }

        public String Course_Name { get; set; }

        public String Course_LName { get; set; }

        public String Term_Name { get; set; }

        public String Term_LName { get; set; }

        public String Branch_Name { get; set; }

        public String Branch_LName { get; set; }

        public String Student_NCode { get; set; }

        public String Student_FName { get; set; }

        public String Student_LName { get; set; }

        public String Student_Picture { get; set; }

        public String Student_Code { get; set; }

        public String Student_Phone { get; set; }

        public String Student_Mobile { get; set; }

        /// <summary>
        /// Non-nullable Guid here, while the Registration view declares Student_UserID as Guid?, so
        /// code that moves values between the two types must handle null.
        /// </summary>
        public Guid Student_UserID { get; set; }

        public Int64 Class_Branch_Ref { get; set; }

        public Int64 Class_Department_Ref { get; set; }

        public String ClassType_Name { get; set; }

        public String CourseGroup_Name { get; set; }

        public Int64 Teacher_ID { get; set; }

        public String Teacher_NCode { get; set; }

        public String Teacher_FName { get; set; }

        public String Teacher_LName { get; set; }

    }
}
