/*
 * A report definition for a company, with an optional branch, a file string, a byte type, a
 * description, a language string, and separate Locked and ForBranch flags.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Pub_Report
    {
        public long Report_ID { get; set; }
        public long Report_Company_Ref { get; set; }
        public Nullable<long> Report_Branch_Ref { get; set; }
        public string Report_Name { get; set; }
        public string Report_LName { get; set; }
        public string Report_File { get; set; }
        public byte Report_Type { get; set; }
        public string Report_Description { get; set; }
        public bool Report_Locked { get; set; }
        public bool Report_ForBranch { get; set; }

        public string Report_Language { get; set; }
    }
}
