/*
 * Image row for a stuff item, with a title, a path, and an isNew flag that nothing in this class
 * sets.
 */
namespace Solmedex.Model.Tables
{
    public class Str_StuffImage
    {
        public long StuffImage_ID { get; set; }
        public string StuffImage_Title { get; set; }
        public long StuffImage_Stuff_Ref { get; set; }
        public string StuffImage_Path { get; set; }
        public bool isNew { get; set; }
    }
}
