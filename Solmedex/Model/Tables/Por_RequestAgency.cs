/*
 * Holds one agency request: the requester's NCode, names, email, phone, mobile and address, plus
 * the agency name, job position, city, description, a date and read and confirmed flags. Company
 * and branch IDs scope the record.
 */
namespace Solmedex.Model.Tables
{
    using System;

    public class Por_RequestAgency
    {
        public long RequestAgency_ID { get; set; }
        public long RequestAgency_Company_Ref { get; set; }
        public long? RequestAgency_Branch_Ref { get; set; }
        public string RequestAgency_NCode { get; set; }
        public string RequestAgency_FName { get; set; }
        public string RequestAgency_LName { get; set; }
        public string RequestAgency_Email { get; set; }
        public string RequestAgency_AgencyName { get; set; }
        public string RequestAgency_JobPosition { get; set; }
        /// <summary>
        /// Unlike the nullable branch ID, the city ID is a required long and reads 0 when never
        /// set.
        /// </summary>
        public long RequestAgency_City_Ref { get; set; }
        public string RequestAgency_Phone { get; set; }
        public string RequestAgency_Mobile { get; set; }
        public string RequestAgency_Description { get; set; }
        public string RequestAgency_Address { get; set; }
        public DateTime RequestAgency_Date { get; set; }
        public bool RequestAgency_Read { get; set; }
        public bool RequestAgency_Confirmed { get; set; }

        /// <summary>
        /// Matches Pub_City's City_Name, so the city's name can travel with RequestAgency_City_Ref
        /// without a separate Pub_City object.
        /// </summary>
        public string City_Name { get; set; }

    }
}
