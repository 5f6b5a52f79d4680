/*
 * Holds one named access profile: a permission string and two int print counts, under a required
 * company ID and an optional branch ID.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_Access
    {
        public long Access_ID { get; set; }
        public long Access_Company_Ref { get; set; }
        public long? Access_Branch_Ref { get; set; }
        public string Access_Name { get; set; }
        public string Access_Permission { get; set; }
        public int Access_AttendancePrintCount { get; set; }
        public int Access_RegistrationPrintCount { get; set; }
    }
}
