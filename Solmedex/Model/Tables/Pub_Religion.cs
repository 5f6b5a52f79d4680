/*
 * A named religion entry owned by a company.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_Religion
    {
        public long Religion_ID { get; set; }
        public long Religion_Company_Ref { get; set; }
        public string Religion_Name { get; set; }
    }
}
