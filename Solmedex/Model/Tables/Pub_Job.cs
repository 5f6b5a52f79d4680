/*
 * A company's job entry with a name and a second LName string.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_Job
    {
        public long Job_ID { get; set; }
        public long Job_Company_Ref { get; set; }
        public string Job_Name { get; set; }
        public string Job_LName { get; set; }

    }
}
