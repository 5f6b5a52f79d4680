/*
 * Flat read model for one waiting-list entry with its money fields, references, customer details,
 * display names and payment columns. It repeats most WaitingList members and adds
 * CourseGroup_Name, the marketing-type, reagent and visitor references, Searchable,
 * Cash_PaymentType_Ref and DetailedPrice. It lacks Customer_IsStudent, RegisteredStudentsCount and
 * the registration reference. No member has logic, so values are stored exactly as given.
 */
namespace Solmedex.Model.Views
{
    public class WaitingListFinancial
    {
        /// <summary>
        /// The balance fields are separate decimals, and nothing here keeps WaitingList_Remain in
        /// line with WaitingList_FinalSalary, WaitingList_Paid and WaitingList_Return. Any such
        /// relation must be kept by the code that fills them.
        /// </summary>
        public decimal WaitingList_Discount { get; set; }
        public decimal WaitingList_Remain { get; set; }
        public decimal WaitingList_FinalSalary { get; set; }
        public decimal WaitingList_Paid { get; set; }
        public decimal WaitingList_Return { get; set; }

        public decimal WaitingList_Stuff { get; set; }

        public long WaitingList_ID { get; set; }
        public long WaitingList_Branch_Ref { get; set; }
        public long WaitingList_Department_Ref { get; set; }
        public long WaitingList_Term_Ref { get; set; }
        public long WaitingList_Course_Ref { get; set; }
        public long? WaitingList_ClassType_Ref { get; set; }
        public long WaitingList_Student_Ref { get; set; }
        public long? WaitingList_User_Ref { get; set; }
        public System.DateTime WaitingList_RegDate { get; set; }

        public System.DateTime WaitingList_Date { get; set; }
        public string WaitingList_Description { get; set; }
        public bool WaitingList_Registered { get; set; }
        public decimal WaitingList_Salary { get; set; }
        public decimal WaitingList_SessionSalary { get; set; }
        public int WaitingList_SessionCount { get; set; }
        /// <summary>
        /// The marketing-type, reagent and visitor references are nullable and null when unset,
        /// while WaitingList_Referral is a non-nullable byte from 0 to 255.
        /// </summary>
        public long? WaitingList_MarketingType_Ref { get; set; }
        public long? WaitingList_Reagent_Ref { get; set; }
        public long? WaitingList_Visitor_Ref { get; set; }
        public byte WaitingList_Referral { get; set; }

        public bool WaitingList_Canceled { get; set; }
        public decimal WaitingList_CancelWage { get; set; }
        public bool WaitingList_Ok { get; set; }
        /// <summary>
        /// WaitingList_Tax and WaitingList_ForceTax are ints, which matches WaitingList but not the
        /// decimal fields of WaitingListPrices.
        /// </summary>
        public int WaitingList_Tax { get; set; }
        public int WaitingList_ForceTax { get; set; }


        public string Customer_NCode { get; set; }
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Customer_Picture { get; set; }
        public long? Customer_Country_Ref { get; set; }
        public System.Guid Customer_UserID { get; set; }
        /// <summary>
        /// Searchable is a plain string with no logic here; whatever fills it decides its contents,
        /// and it is null when unset.
        /// </summary>
        public string Searchable { get; set; }

        public string Customer_Phone { get; set; }
        public string Customer_Mobile { get; set; }
        public string Customer_FatherPhone { get; set; }
        public string Customer_MotherMobile { get; set; }
        public string Customer_University { get; set; }


        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        public int Course_SessionCount { get; set; }
        public string CourseGroup_Name { get; set; }
        public long? CourseGroup_Department_Ref { get; set; }
        /// <summary>
        /// CourseGroup_ID reads 0 when unset, while CourseGroup_Department_Ref is null when unset.
        /// </summary>
        public long CourseGroup_ID { get; set; }
        public string ClassType_Name { get; set; }
        public string Department_Name { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }
        public string Reagent_FName { get; set; }
        public string Reagent_LName { get; set; }
        public string Visitor_FName { get; set; }
        public string Visitor_LName { get; set; }
        public string MarketingType_Name { get; set; }
        public string Education_Name { get; set; }
        public string User_FName { get; set; }
        public string User_LName { get; set; }


        /// <summary>
        /// Cash_PaymentType_Ref and DetailedPrice are non-nullable and read 0 when unset, so a real
        /// 0 cannot be told apart from a missing value by type alone.
        /// </summary>
        public long Cash_PaymentType_Ref { get; set; }
        public decimal DetailedPrice { get; set; }
    }
}
