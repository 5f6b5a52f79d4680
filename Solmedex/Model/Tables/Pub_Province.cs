/*
 * A province with a name and an int branch count set by whatever code fills the object.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_Province
    {
        public long Province_ID { get; set; }
        public string Province_Name { get; set; }


        public int BranchCount { get; set; }
    }
}
