/*
 * One country row: a key, two name strings and a flag marking the main entry.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_Country
    {
        public long Country_ID { get; set; }
        public string Country_Name { get; set; }
        public string Country_LName { get; set; }
        public bool Country_IsMain { get; set; }

    }
}
