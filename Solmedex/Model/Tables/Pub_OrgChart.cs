/*
 * One org chart node for a company; its nullable parent ref has the same long type as the key, so
 * it can point to another node.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Pub_OrgChart
    {
        public long OrgChart_ID { get; set; }
        public long OrgChart_Company_Ref { get; set; }
        public Nullable<long> OrgChart_Parent_Ref { get; set; }
        public string OrgChart_Name { get; set; }
    }
}
