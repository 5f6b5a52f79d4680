/*
 * Plain data holder with no behaviour, whose properties fall into three name-prefix groups
 * (OrgLevel_, OrgJob_, OrgChart_); each value is only stored and read back as assigned.
 */
using System;
using System.Security;

using System;

namespace Solmedex.Model.Views
{
    public class OrgChartJobLevel
    {
        public Int64 OrgLevel_ID { get; set; }

        public Int64 OrgLevel_Company_Ref { get; set; }

        public String OrgLevel_Name { get; set; }

        public Byte OrgLevel_Type { get; set; }

        public Int64 OrgJob_ID { get; set; }

        public Int64 OrgJob_OrgChart_Ref { get; set; }

        public Int64 OrgJob_OrgLevel_Ref { get; set; }

        public String OrgJob_Name { get; set; }

        public Int32 OrgJob_Code { get; set; }

        public Int64 OrgChart_ID { get; set; }

        public Int64 OrgChart_Company_Ref { get; set; }

        /// <summary>
        /// The only nullable reference here, so it can be null, while the other Int64 fields read 0
        /// when never set.
        /// </summary>
        public Int64? OrgChart_Parent_Ref { get; set; }

        public String OrgChart_Name { get; set; }

    }
}
