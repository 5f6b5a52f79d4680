/*
 * User row with a company id, optional customer, province and city ids, contact details,
 * confirmation flags and a main-user flag; data only.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Pub_User
    {
        public long User_ID { get; set; }
        public long User_Company_Ref { get; set; }
        /// <summary>
        /// These three references are nullable, so a user need not be linked to a customer or a
        /// place.
        /// </summary>
        public long? User_Customer_Ref { get; set; }
        public long? User_Province_Ref { get; set; }
        public long? User_City_Ref { get; set; }

        public string User_FName { get; set; }
        public string User_LName { get; set; }
        public string User_Phone { get; set; }
        public string User_Mobile { get; set; }
        public string User_Email { get; set; }
        public bool User_EmailConfirmed { get; set; }
        public bool User_MobileConfirmed { get; set; }
        public bool User_IsMain { get; set; }

        public Guid User_UserID { get; set; }
        public string User_Permission { get; set; }
        /// <summary>
        /// Begin and end times are kept as strings, not DateTime, so any parsing or comparison is
        /// left to the code that reads them.
        /// </summary>
        public string User_BeginTime { get; set; }
        public string User_EndTime { get; set; }
        public string User_AllowedIP { get; set; }
    }
}
