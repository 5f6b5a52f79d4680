/*
 * One customer group for a company, with nullable branch and parent refs; the parent ref has the
 * same long type as CustomerGroup_ID, so a group can point to another group.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Pub_CustomerGroup
    {
        public long CustomerGroup_ID { get; set; }
        public long CustomerGroup_Company_Ref { get; set; }
        public Nullable<long> CustomerGroup_Branch_Ref { get; set; }
        public Nullable<long> CustomerGroup_Parent_Ref { get; set; }
        public string CustomerGroup_Name { get; set; }
        public byte CustomerGroup_Kind { get; set; }
    }
}
