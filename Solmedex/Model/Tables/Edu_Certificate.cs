/*
 * Certificate row with an id, a name and a decimal price.
 */
namespace Solmedex.Model.Tables
{
    public class Edu_Certificate
    {
        public long Certificate_ID { get; set; }
        public string Certificate_Name { get; set; }
        public decimal Certificate_Price { get; set; }
    }
}
