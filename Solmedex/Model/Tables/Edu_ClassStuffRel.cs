/*
 * Links a class reference to a stuff reference with a byte type and a decimal price. The name,
 * count and checked flag are extra fields beside the row.
 */
namespace Solmedex.Model.Tables
{
    public class Edu_ClassStuffRel
    {
        public long ClassStuffRel_ID { get; set; }
        public long ClassStuffRel_Class_Ref { get; set; }
        public long ClassStuffRel_Stuff_Ref { get; set; }
        public byte ClassStuffRel_Type { get; set; }
        public decimal ClassStuffRel_Price { get; set; }

        public string Stuff_Name { get; set; }
        public int StuffCount { get; set; }
        public bool Stuff_Checked { get; set; }
    }
}
