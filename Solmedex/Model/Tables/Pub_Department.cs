/*
 * One department of a company, with an optional branch, an int account code, and archive and
 * portal flags. UserDepartmentRel_ID is nullable and sits beside the department columns, so it
 * holds either a relation key or null.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Pub_Department
    {
        public long Department_ID { get; set; }
        public long Department_Company_Ref { get; set; }
        public Nullable<long> Department_Branch_Ref { get; set; }
        public string Department_Name { get; set; }
        public string Department_LName { get; set; }
        public int Department_AccCode { get; set; }
        public bool Department_Archive { get; set; }
        public bool Department_ShowPortal { get; set; }

        public Nullable<long> UserDepartmentRel_ID { get; set; }
    }
}
