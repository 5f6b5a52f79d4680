/*
 * Tag row with an id, the id of its branch, and a name; no logic.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_Tag
    {
        public long Tag_ID { get; set; }
        public long Tag_Branch_Ref { get; set; }
        public string Tag_Name { get; set; }
    }
}
