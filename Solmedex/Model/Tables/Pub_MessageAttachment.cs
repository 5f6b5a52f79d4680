/*
 * Links a message to a stored file and exposes FileName, the part of the stored path after its
 * last slash.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Pub_MessageAttachment
    {
        public long MessageAttachment_ID { get; set; }
        public long MessageAttachment_Messgae_Ref { get; set; }
        public long MessageAttachment_MessageFile_Ref { get; set; }
        public string MessageFile_FileName { get; set; }
        public long MessageFile_Size { get; set; }

        public string FileName
        {
            get
            {
                // Null or empty input yields an empty string rather than null.
                if (string.IsNullOrEmpty(MessageFile_FileName))
                {
                    return "";
                }

                // With no '/' start stays 0 and the whole string comes back. For "docs/a.pdf"
                // LastIndexOf gives 4, so start is 5 and the result is "a.pdf". A trailing slash
                // yields an empty string.
                int start = 0;
                if(MessageFile_FileName.LastIndexOf('/') > -1)
                {
                    start = MessageFile_FileName.LastIndexOf('/') + 1;
                }


                return MessageFile_FileName.Substring(start);
            }
        }
    }
}
