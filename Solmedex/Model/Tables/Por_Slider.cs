/*
 * Holds one slider entry with an image, title, link, an int sort key, a visibility flag and an
 * optional page ID.
 */
namespace Solmedex.Model.Tables
{
    public class Por_Slider
    {
        public long Slider_ID { get; set; }
        public long Slider_Company_Ref { get; set; }
        public long? Slider_Branch_Ref { get; set; }
        public long? Slider_Page_Ref { get; set; }
        public string Slider_Image { get; set; }
        public string Slider_Title { get; set; }
        public string Slider_Link { get; set; }
        /// <summary>
        /// An int with no uniqueness rule, so equal values are allowed and ties are not broken
        /// here.
        /// </summary>
        public int Slider_Sort { get; set; }
        public bool Slider_IsVisible { get; set; }
    }
}
