/*
 * Describes one statement for a branch and customer over a date range, with employment type and
 * assurance fields. Statement_IsAssure, Statement_AssureType and the nullable Statement_Assure_Ref
 * are independent members, and Statement_AssureName is kept apart from Assure_Name. Nothing here
 * checks that Statement_FromDate precedes Statement_ToDate.
 */
using System;

namespace Solmedex.Model.Views
{
    public class Statements
    {
        public long Statement_ID { get; set; }
        public long Statement_Branch_Ref { get; set; }
        public long Statement_Customer_Ref { get; set; }
        public long Statement_EmployType_Ref { get; set; }
        public bool Statement_IsAssure { get; set; }
        public int Statement_AssureType { get; set; }
        public string Statement_AssureName { get; set; }
        public long? Statement_Assure_Ref { get; set; }
        public int Statement_Number { get; set; }
        public DateTime Statement_FromDate { get; set; }
        public DateTime Statement_ToDate { get; set; }
        public string Statement_Des { get; set; }

        public string EmployType_Name { get; set; }
        public string Assure_Name { get; set; }

        public Statements()
        {
        }
    }
}
