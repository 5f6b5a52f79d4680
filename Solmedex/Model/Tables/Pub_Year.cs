/*
 * Year row per company, with begin and end dates, a current flag and a storage flag; nothing here
 * checks that the begin date comes before the end date.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Pub_Year
    {
        public long Year_ID { get; set; }
        public long Year_Company_Ref { get; set; }
        public int Year_No { get; set; }
        public DateTime Year_BeginDate { get; set; }
        public DateTime Year_EndDate { get; set; }
        public bool Year_IsCurrent { get; set; }
        public bool Year_StorageEnd { get; set; }
    }
}
