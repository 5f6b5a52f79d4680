/*
 * Stuff group row per company, with an optional branch id and parent id, names, an int code and
 * show flags.
 */
namespace Solmedex.Model.Tables
{
    public  class Str_StuffGroup
    {
        public long StuffGroup_ID { get; set; }
        public long StuffGroup_Company_Ref { get; set; }
        public long? StuffGroup_Branch_Ref { get; set; }
        /// <summary>
        /// A nullable parent id lets one group point to another group.
        /// </summary>
        public long? StuffGroup_Parent_Ref { get; set; }
        public string StuffGroup_Name { get; set; }
        public string StuffGroup_LName { get; set; }
        public int StuffGroup_Code { get; set; }
        public bool StuffGroup_ShowWebsite { get; set; }
        public bool StuffGroup_ShowPortal { get; set; }
    }
}
