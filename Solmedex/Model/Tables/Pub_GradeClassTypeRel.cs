/*
 * Sets a session price, an hour price and a percent for one grade and class type pair, using the
 * same types as Pub_Grade. It also holds the class type name and the grade title and code flat
 * beside the keys.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_GradeClassTypeRel
    {
        public long GradeClassTypeRel_ID { get; set; }
        public long GradeClassTypeRel_Grade_Ref { get; set; }
        public long GradeClassTypeRel_ClassType_Ref { get; set; }
        public decimal GradeClassTypeRel_PriceSession { get; set; }
        public decimal GradeClassTypeRel_PriceHour { get; set; }
        public double GradeClassTypeRel_Percent { get; set; }
        public string ClassType_Name { get; set; }
        public string Grade_Title { get; set; }
        public string Grade_Code { get; set; }
    }
}
