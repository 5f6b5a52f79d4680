/*
 * A named marketing type for a company, with a branch ref that may be null.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Pub_MarketingType
    {
        public long MarketingType_ID { get; set; }
        public long MarketingType_Company_Ref { get; set; }
        public Nullable<long> MarketingType_Branch_Ref { get; set; }
        public string MarketingType_Name { get; set; }
    }
}
