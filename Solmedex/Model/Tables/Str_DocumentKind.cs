/*
 * Document kind row with a name, a bool kind flag and an int type code.
 */
namespace Solmedex.Model.Tables
{
    public class Str_DocumentKind
    {
        public long DocumentKind_ID { get; set; }
        public string DocumentKind_Name { get; set; }
        public bool DocumentKind_Kind { get; set; }
        public int DocumentKind_Type { get; set; }
    }
}
