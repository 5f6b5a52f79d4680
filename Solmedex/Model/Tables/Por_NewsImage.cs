/*
 * Holds one image tied to a news item by NewsImage_News_Ref, with a path, two titles and an isNew
 * flag.
 */
namespace Solmedex.Model.Tables
{
    public class Por_NewsImage
    {
        public long NewsImage_ID { get; set; }
        public string NewsImage_Title { get; set; }
        public string NewsImage_LTitle { get; set; }
        public long NewsImage_News_Ref { get; set; }
        public string NewsImage_Path { get; set; }
        public bool isNew { get; set; }
    }
}
