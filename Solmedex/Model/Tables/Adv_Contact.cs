/*
 * Holds one contact record as a flat property bag with no logic. The Contact_ properties are its
 * own values. Properties with other prefixes (Follow_, ContactStatus_, Customer_, Reagent_,
 * Visitor_, Supervisor_, course and type names) carry related values alongside it. Every member is
 * an auto-property, so nothing is validated, derived or kept in sync, and whatever code builds an
 * instance decides which properties get filled.
 */
namespace Solmedex.Model.Tables
{
    public class Adv_Contact
    {
        public long Contact_ID { get; set; }
        public long Contact_Branch_Ref { get; set; }
        /// <summary>
        /// Each nullable Contact_..._Ref stays null when not set, unlike Contact_ID and
        /// Contact_Branch_Ref, which are non-nullable and default to 0.
        /// </summary>
        public long? Contact_RequestedCourseDepartment_Ref { get; set; }
        public long? Contact_RequestedCourse_Ref { get; set; }
        public long? Contact_RequestedCourseGroup_Ref { get; set; }
        public long? Contact_Customer_Ref { get; set; }
        public long? Contact_User_Ref { get; set; }
        public long? Contact_Follower_Ref { get; set; }
        public long? Contact_Reagent_Ref { get; set; }
        public long? Contact_Visitor_Ref { get; set; }
        public long? Contact_Supervisor_Ref { get; set; }
        public long? Contact_MarketingType_Ref { get; set; }
        public long? Contact_Department_Ref { get; set; }
        public long? Contact_Course_Ref { get; set; }
        public long? Contact_ClassType_Ref { get; set; }
        public long? Contact_PollAnswer_Ref { get; set; }
        public long? Contact_Schedule_Ref { get; set; }
        /// <summary>
        /// Strings default to null, not empty, so code that concatenates or compares these names
        /// must handle null.
        /// </summary>
        public string Contact_NCode { get; set; }
        public string Contact_FName { get; set; }
        public string Contact_LName { get; set; }
        public string Contact_Phone { get; set; }
        public string Contact_Mobile { get; set; }
        public string Contact_Email { get; set; }
        public string Contact_Description { get; set; }
        /// <summary>
        /// Byte fields hold only 0 to 255. Assigning a wider integer needs an explicit cast, which
        /// wraps silently outside a checked context, so 256 becomes 0.
        /// </summary>
        public byte Contact_Type { get; set; }
        public byte Contact_Priority { get; set; }
        public byte Contact_Rate { get; set; }
        public bool Contact_Virtual { get; set; }
        public bool Contact_Registered { get; set; }
        public bool Contact_WaitingList { get; set; }
        public bool Contact_IsStudent { get; set; }
        /// <summary>
        /// Date and time are split: Contact_Date is a DateTime that defaults to DateTime.MinValue,
        /// while Contact_Time is free text, and nothing here ties or checks the two together.
        /// </summary>
        public System.DateTime Contact_Date { get; set; }
        public string Contact_Time { get; set; }
        /// <summary>
        /// Contact_AdviceDate is nullable, unlike Contact_Date, so null means no value was set.
        /// Contact_AdviceTime is again a separate string.
        /// </summary>
        public System.DateTime? Contact_AdviceDate { get; set; }
        public string Contact_AdviceTime { get; set; }
        public string Contact_AdviceDescription { get; set; }

        public long? Row { get; set; }

        public long Follow_ID { get; set; }
        /// <summary>
        /// Follow_ContactStatus_Ref is nullable here, but the same-named property on Adv_Follow is
        /// a plain long, so copying from this class into that one needs a null check or .Value.
        /// </summary>
        public long? Follow_ContactStatus_Ref { get; set; }
        public string ContactStatus_Name { get; set; }
        public short ContactStatus_Type { get; set; }

        public long? Customer_Country_Ref { get; set; }
        public System.Guid Customer_UserID { get; set; }

        public string Reagent_FName { get; set; }
        public string Reagent_LName { get; set; }
        public string Visitor_FName { get; set; }
        public string Visitor_LName { get; set; }
        public string Supervisor_FName { get; set; }
        public string Supervisor_LName { get; set; }

        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        public string RequestedCourseGroup_Name { get; set; }
        public string RequestedCourseGroup_LName { get; set; }
        public string RequestedCourse_Name { get; set; }
        public string RequestedCourse_LName { get; set; }
        public string RequestedDepartment_Name { get; set; }
        public string ClassType_Name { get; set; }
        public string MarketingType_Name { get; set; }
    }
}
