/*
 * Plain data row for a user account, holding its identity, login, name, gender and status codes,
 * and time usage figures, with no logic. Member names mix the SkyUser_ and ShyUser_ prefixes, and
 * any mapper or serializer must match them exactly.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Pub_SkyUser
    {
        public long SkyUser_ID { get; set; }
        public long SkyUser_Customer_Ref { get; set; }
        public long SkyUser_OnlineServer_Ref { get; set; }
        public long SkyUser_User_ID { get; set; }
        public string SkyUser_Username { get; set; }
        public string ShyUser_NickName { get; set; }
        public string ShyUser_FName { get; set; }
        public string ShyUser_LName { get; set; }
        public string ShyUser_Email { get; set; }
        public string SkyUser_Password { get; set; }
        public int ShyUser_Gender { get; set; }
        public int ShyUser_Status { get; set; }
        public bool ShyUser_Is_Public { get; set; }
        /// <summary>
        /// The three time fields and the expiry and update dates are nullable, so missing values
        /// stay null instead of becoming zero or DateTime.MinValue.
        /// </summary>
        public int? ShyUser_Time_Limit { get; set; }
        public int? SkyUser_Time_Usage { get; set; }
        public int? SkyUser_Time_Total { get; set; }
        public DateTime? SkyUser_Expiry_Date { get; set; }
        public DateTime SkyUser_Create_Time { get; set; }
        public DateTime? SkyUser_Update_Time { get; set; }
        public string SkyUser_SkyCustomerNo { get; set; }
    }
}
