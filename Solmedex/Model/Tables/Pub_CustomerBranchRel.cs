/*
 * Links one customer to one branch and customer group, with nullable refs for reagent, visitor,
 * marketing type, organisation, registration type, user and club group; Kind is a byte code and
 * AccCode a long, neither constrained here.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Pub_CustomerBranchRel
    {
        public long CustomerBranchRel_ID { get; set; }
        public long CustomerBranchRel_Customer_Ref { get; set; }
        public long CustomerBranchRel_Branch_Ref { get; set; }
        public long CustomerBranchRel_CustomerGroup_Ref { get; set; }
        public Nullable<long> CustomerBranchRel_Reagent_Ref { get; set; }
        public Nullable<long> CustomerBranchRel_Visitor_Ref { get; set; }
        public Nullable<long> CustomerBranchRel_MarketingType_Ref { get; set; }
        public Nullable<long> CustomerBranchRel_Organization_Ref { get; set; }
        public Nullable<long> CustomerBranchRel_RegType_Ref { get; set; }
        public Nullable<long> CustomerBranchRel_User_Ref { get; set; }
        public Nullable<long> CustomerBranchRel_ClubGroup_Ref { get; set; }
        public byte CustomerBranchRel_Kind { get; set; }
        public long CustomerBranchRel_AccCode { get; set; }
        public string CustomerBranchRel_Code { get; set; }
        /// <summary>
        /// Ok and FromWeb are independent flags, so a newly built object has both false.
        /// </summary>
        public bool CustomerBranchRel_Ok { get; set; }
        public bool CustomerBranchRel_FromWeb { get; set; }

    }
}
