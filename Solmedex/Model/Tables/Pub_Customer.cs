/*
 * Holds one customer record as flat auto-properties with no behaviour. Among the references only
 * Customer_Company_Ref is a required long; every other _Ref is nullable, so values such as
 * religion, city or job can be absent. Birth and marriage dates are nullable too, while
 * Customer_RegDate is a plain DateTime and reads as DateTime.MinValue when never set. The same
 * shape covers companies and teachers through the Customer_IsCompany and Customer_IsTeacher flags
 * rather than through separate types.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Pub_Customer
    {
        public long Customer_ID { get; set; }
        public long Customer_Company_Ref { get; set; }
        public Nullable<long> Customer_Country_Ref { get; set; }
        public Nullable<long> Customer_Religion_Ref { get; set; }
        public Nullable<long> Customer_Province_Ref { get; set; }
        public Nullable<long> Customer_City_Ref { get; set; }
        public Nullable<long> Customer_Education_Ref { get; set; }
        public Nullable<long> Customer_Job_Ref { get; set; }
        public Nullable<long> Customer_Diploma_Ref { get; set; }
        public Nullable<long> Customer_Center_Ref { get; set; }
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Customer_LFName { get; set; }
        public string Customer_LLName { get; set; }
        public string Customer_Father { get; set; }
        public string Customer_Shsh { get; set; }
        public string Customer_SerialSh { get; set; }

        public string Customer_NCode { get; set; }
        public Nullable<System.DateTime> Customer_BirthDay { get; set; }
        public string Customer_BirthLocation { get; set; }
        public string Customer_ExportFrom { get; set; }
        /// <summary>
        /// Sex, marriage type, company type and children are bytes, so each holds 0 to 255, and
        /// this class gives their values no meaning.
        /// </summary>
        public byte Customer_Sex { get; set; }
        public string Customer_PostalCode { get; set; }
        public string Customer_Address { get; set; }
        public byte Customer_MarriageType { get; set; }
        public string Customer_Email { get; set; }
        public System.DateTime Customer_RegDate { get; set; }
        /// <summary>
        /// Reads as Guid.Empty when never set; Pub_Message and Pub_MessageRecipient carry Guid user
        /// ids of the same type.
        /// </summary>
        public System.Guid Customer_UserID { get; set; }
        public bool Customer_IsCompany { get; set; }
        public bool Customer_IsTeacher { get; set; }
        public bool Customer_Active { get; set; }
        public string Customer_RFID { get; set; }
        public string Customer_JobPlaceName { get; set; }
        public string Customer_JobPlaceType { get; set; }
        public string Customer_JobUnit { get; set; }
        public string Customer_JobDeanery { get; set; }
        public string Customer_JobHistory { get; set; }
        public string Customer_JobPhone { get; set; }
        public string Customer_JobEmail { get; set; }
        public string Customer_JobAddress { get; set; }

        /// <summary>
        /// A nullable byte, so an unknown education status stays null instead of 0.
        /// </summary>
        public Nullable<byte> Customer_Education_Status { get; set; }

        public string Customer_DiplomaYear { get; set; }
        public string Customer_University { get; set; }
        /// <summary>
        /// Average is a string, not a number, so it cannot be compared or sorted numerically
        /// without parsing.
        /// </summary>
        public string Customer_Average { get; set; }
        public string Customer_Description { get; set; }

        public Nullable<System.DateTime> Customer_MarriageDate { get; set; }
        public string Customer_Picture { get; set; }
        public string Customer_Barcode { get; set; }
        public string Customer_Bank { get; set; }
        public string Customer_AccountNo { get; set; }
        public string Customer_CardNo { get; set; }
        public string Customer_Sheba { get; set; }

        public byte Customer_CompanyType { get; set; }
        public string Customer_InsuranceNo { get; set; }

        public byte Customer_Children { get; set; }

        public string Customer_WebSiteDesc { get; set; }

        public string Customer_WebSiteLDesc { get; set; }
        public string Customer_WebSitePic { get; set; }

        public bool Customer_WebSiteShow { get; set; }

        public string Customer_Mother { get; set; }
        public string Customer_FatherJob { get; set; }
        public string Customer_MotherJob { get; set; }
        public string Customer_Password { get; set; }

    }
}
