/*
 * Holds one customer's user record on an online server: an external user ID, username, password,
 * first and last names, and creation and last-update times.
 */
namespace Solmedex.Model.Tables
{
    using System;

    public class Pub_AdobeConnectUser
    {
        public long AdobeConnectUser_ID { get; set; }
        public long AdobeConnectUser_Customer_Ref { get; set; }
        public long AdobeConnectUser_OnlineServer_Ref { get; set; }
        public string AdobeConnectUser_UserID { get; set; }
        public string AdobeConnectUser_Username { get; set; }
        public string AdobeConnectUser_Password { get; set; }
        public string AdobeConnectUser_FName { get; set; }
        public string AdobeConnectUser_LName { get; set; }
        /// <summary>
        /// Plain DateTime values with no ordering enforced between them. An unset one reads
        /// DateTime.MinValue.
        /// </summary>
        public DateTime AdobeConnectUser_CreateTime { get; set; }
        public DateTime AdobeConnectUser_LastUpdateTime { get; set; }
    }
}
