/*
 * Plain data record for a file linked to a stuff item through StuffFile_Stuff_Ref, holding its
 * title, storage path, MIME type, download permission and the isNew flag.
 */
namespace QuameTia
{
    public class Str_StuffFile
    {
        public long StuffFile_ID { get; set; }
        public string StuffFile_Title { get; set; }
        public long StuffFile_Stuff_Ref { get; set; }
        public string StuffFile_Path { get; set; }
        public string StuffFile_MimeType { get; set; }
        public bool StuffFile_CanDownload { get; set; }

        //extera
        public bool isNew { get; set; }
    }
}
