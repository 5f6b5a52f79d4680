/*
 * One holiday date with a description for a company, with a nullable branch ref.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Pub_Holiday
    {
        public long Holiday_ID { get; set; }
        public long Holiday_Company_Ref { get; set; }
        public Nullable<long> Holiday_Branch_Ref { get; set; }
        public DateTime Holiday_Date { get; set; }
        public string Holiday_Description { get; set; }
    }
}
