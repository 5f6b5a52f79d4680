/*
 * Flattened view of one person's entry in a free exam, with exam, term, course, branch, session
 * and supervisor columns alongside. Most members are stored values. BeginTime,
 * SuperVisor_FullName, Paid and PayIsVisible are computed on each read from those stored values,
 * so they always reflect the current property values.
 */
using System;

namespace Solmedex.Model.Views
{
    public class FreeExamDetails
    {
        public long FreeExamDtl_ID { get; set; }
        public long FreeExamDtl_FreeExam_Ref { get; set; }
        public long FreeExamDtl_Customer_Ref { get; set; }
        public long? FreeExamDtl_User_Ref { get; set; }
        public long? FreeExamDtl_Course_Ref { get; set; }
        public long? FreeExamDtl_Supervisor_Ref { get; set; }
        public long? FreeExamDtl_FreeExamSession_Ref { get; set; }
        public DateTime FreeExamDtl_Date { get; set; }
        public string FreeExamDtl_Description { get; set; }
        public bool FreeExamDtl_Attend { get; set; }
        /// <summary>
        /// Nullable, unlike FreeExamDtl_Date, so no assessment can be shown as null.
        /// </summary>
        public DateTime? FreeExamDtl_AssessmentDate { get; set; }
        public byte FreeExamDtl_Referral { get; set; }
        public decimal FreeExamDtl_Remain { get; set; }
        public bool FreeExamDtl_Canceled { get; set; }
        public bool FreeExamDtl_Ok { get; set; }
        public decimal FreeExamDtl_Salary { get; set; }
        public bool FreeExamDtl_Registered { get; set; }
        /// <summary>
        /// A float, so scores are single precision and may not hold decimals exactly.
        /// </summary>
        public float FreeExamDtl_Score { get; set; }
        public DateTime FreeExam_Date { get; set; }
        public string FreeExam_Time { get; set; }
        public string FreeExam_Name { get; set; }
        public string FreeExam_LName { get; set; }
        public decimal FreeExam_Price { get; set; }
        public long FreeExam_Department_Ref { get; set; }
        public long FreeExam_Term_Ref { get; set; }
        public string Exam_Name { get; set; }
        public string Exam_LName { get; set; }
        public long Term_ID { get; set; }
        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
        public long FreeExam_Branch_Ref { get; set; }
        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        public string Department_Name { get; set; }
        public string Department_LName { get; set; }
        public long? CourseGroup_ID { get; set; }
        public long? Customer_Country_Ref { get; set; }
        public string Customer_NCode { get; set; }
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Customer_LFName { get; set; }
        public string Customer_LLName { get; set; }
        public bool Customer_IsStudent { get; set; }
        public string Customer_Picture { get; set; }
        public string Customer_Phone { get; set; }
        public string Customer_Mobile { get; set; }
        public string Customer_FatherPhone { get; set; }
        public string Customer_MotherMobile { get; set; }
        public Guid Customer_UserID { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }
        /// <summary>
        /// Session columns are nullable or plain strings, so an entry with no session leaves them
        /// null.
        /// </summary>
        public DateTime? FreeExamSession_Date { get; set; }
        public string FreeExamSession_BeginTime { get; set; }
        public string FreeExamSession_EndTime { get; set; }
        public string MarketingType_Name { get; set; }
        public string Reagent_FName { get; set; }
        public string Reagent_LName { get; set; }
        public string Visitor_FName { get; set; }
        public string Visitor_LName { get; set; }
        public string Supervisor_FName { get; set; }
        public string Supervisor_LName { get; set; }

        /// <summary>
        /// Prefers the session start time and falls back to the exam time when the session value is
        /// null or empty. For example, session "" and exam "10:00" give "10:00". The result is null
        /// if both are null.
        /// </summary>
        public string BeginTime => !string.IsNullOrEmpty(FreeExamSession_BeginTime) ? FreeExamSession_BeginTime : FreeExam_Time;
        /// <summary>
        /// String concatenation treats null as empty, so missing names never throw. Both null give
        /// a single space, and one null leaves a leading or trailing space.
        /// </summary>
        public string SuperVisor_FullName { get { return Supervisor_FName + " " + Supervisor_LName; } }
        /// <summary>
        /// Amount already paid, found as salary minus what remains. For example, salary 500 and
        /// remain 200 give 300. A cancelled entry always reports 0. If remain exceeds salary the
        /// result is negative, since nothing clamps it.
        /// </summary>
        public decimal Paid
        {
            get
            {
                if (!FreeExamDtl_Canceled)
                    return FreeExamDtl_Salary - FreeExamDtl_Remain;
                else
                    return 0;

            }
        }
        /// <summary>
        /// Looks only at the remaining amount, not at the cancel flag, so a cancelled entry with
        /// remain above 0 still reports true.
        /// </summary>
        public bool PayIsVisible => FreeExamDtl_Remain > 0;
    }
}
