/*
 * Holds one news-category summary: a count, a type reference and display names, colour and icon.
 */
namespace Solmedex.Model.Views
{
    public class NewsCategory
    {
        public int CatCount { get; set; }
        public long News_NewsType_Ref { get; set; }
        public string Color { get; set; }
        public string Icon { get; set; }
        public string CatName { get; set; }
        public string CatLName { get; set; }
    }
}
