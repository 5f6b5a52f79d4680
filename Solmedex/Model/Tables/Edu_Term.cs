/*
 * Term row with an id and two name texts.
 */
namespace Solmedex.Model.Tables
{
    public class Edu_Term
    {
        public long Term_ID { get; set; }
        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
    }
}
