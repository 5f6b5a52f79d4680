/*
 * A block of free text tied to a branch by a long ref.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_Description
    {
        public long Description_ID { get; set; }
        public long Description_Branch_Ref { get; set; }
        public string Description_Text { get; set; }
    }
}
