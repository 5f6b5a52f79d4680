/*
 * File attached to a homework reference, stored as a name, a path and a MIME type text.
 */
namespace Solmedex.Model.Tables
{
    public class Edu_HomeWorkFile
    {
        public long HomeWorkFile_ID { get; set; }
        public long HomeWorkFile_HomeWork_Ref { get; set; }
        public string HomeWorkFile_Name { get; set; }
        public string HomeWorkFile_Path { get; set; }
        public string HomeWorkFile_MimeType { get; set; }
    }
}
