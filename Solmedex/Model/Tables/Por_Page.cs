/*
 * Holds one content page with Title/LTitle and Body/LBody pairs, meta fields, an alias, a visit
 * counter and active and static flags.
 */
namespace Solmedex.Model.Tables
{
    public class Por_Page
    {
        public long Page_ID { get; set; }
        public long Page_Company_Ref { get; set; }
        public long? Page_Branch_Ref { get; set; }
        public string Page_Title { get; set; }
        public string Page_LTitle { get; set; }
        public string Page_Body { get; set; }
        public string Page_LBody { get; set; }
        public bool Page_Active { get; set; }
        public string Page_MetaDescription { get; set; }
        public string Page_MetaKeyword { get; set; }
        /// <summary>
        /// A long, so the counter starts at 0 and can run far past int range.
        /// </summary>
        public long Page_Visit { get; set; }
        public bool Page_IsStatic { get; set; }
        public string Page_Alias { get; set; }
    }
}
