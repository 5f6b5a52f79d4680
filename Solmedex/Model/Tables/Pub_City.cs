/*
 * Holds one city's province ID, name and coordinates.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_City
    {
        public long City_ID { get; set; }
        public long City_Province_Ref { get; set; }
        public string City_Name { get; set; }
        /// <summary>
        /// A float keeps about seven significant digits, so 51.1234567 is stored as roughly
        /// 51.12346.
        /// </summary>
        public float City_Latitude { get; set; }
        public float City_Longitude { get; set; }
    }
}
