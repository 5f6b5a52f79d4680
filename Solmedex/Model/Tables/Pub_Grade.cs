/*
 * A company grade with decimal session and hour prices and a double percent, none range-checked
 * here.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_Grade
    {
        public long Grade_ID { get; set; }
        public long Grade_Company_Ref { get; set; }
        public string Grade_Title { get; set; }
        public string Grade_Code { get; set; }
        public decimal Grade_PriceSession { get; set; }
        public decimal Grade_PriceHour { get; set; }
        public double Grade_Percent { get; set; }
    }
}
