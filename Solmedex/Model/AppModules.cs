/*
 * Plain holder of seven string properties, one per area such as Admin or Homework, with no logic
 * of its own.
 */
namespace Solmedex.Model
{
    public class AppModules
    {
        public string Apps { get; set; }
        public string Admin { get; set; }
        public string Student { get; set; }
        public string Teacher { get; set; }
        public string Personel { get; set; }
        public string Homework { get; set; }
        public string GPSIO { get; set; }
    }
}
