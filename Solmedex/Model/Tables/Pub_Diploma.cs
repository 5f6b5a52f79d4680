/*
 * A company's diploma entry with a name and a second LName string.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_Diploma
    {
        public long Diploma_ID { get; set; }
        public long Diploma_Company_Ref { get; set; }
        public string Diploma_Name { get; set; }
        public string Diploma_LName { get; set; }
    }
}
