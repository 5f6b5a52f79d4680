/*
 * A company's education entry with a name and a second LName string.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_Education
    {
        public long Education_ID { get; set; }
        public long Education_Company_Ref { get; set; }
        public string Education_Name { get; set; }
        public string Education_LName { get; set; }
    }
}
