/*
 * A stored message file owned by a company, with its file name string and a long size.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_MessageFile
    {
        public long MessageFile_ID { get; set; }
        public long MessageFile_Company_Ref { get; set; }
        public string MessageFile_FileName { get; set; }
        public long MessageFile_Size { get; set; }
    }
}
