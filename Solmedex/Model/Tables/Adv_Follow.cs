/*
 * Plain property bag for one follow-up entry of a contact, with status and user display values
 * carried beside it. Follow_User_Ref is its only nullable reference.
 */
namespace Solmedex.Model.Tables
{
    public class Adv_Follow
    {
        public long Follow_ID { get; set; }
        public long Follow_Contact_Ref { get; set; }
        public long? Follow_User_Ref { get; set; }
        public long Follow_ContactStatus_Ref { get; set; }
        public string Follow_Description { get; set; }
        public System.DateTime Follow_Date { get; set; }

        public string User_FName { get; set; }
        public string User_LName { get; set; }
        public string ContactStatus_Name { get; set; }
        public short ContactStatus_Type { get; set; }
    }
}
