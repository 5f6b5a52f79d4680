/*
 * Links one registration settings record to one term within a branch by ID, and carries Term_Name
 * and Term_LName beside those IDs.
 */
namespace Solmedex.Model.Tables
{
    public class Por_RegistrationTerm
    {
        public long RegistrationTerm_ID { get; set; }
        public long RegistrationTerm_Branch_Ref { get; set; }
        public long RegistrationTerm_RegSetting_Ref { get; set; }
        public long RegistrationTerm_Term_Ref { get; set; }

        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
    }
}
