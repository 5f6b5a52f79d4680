/*
 * Link row joining a user, a request type and a branch, and carrying the type name and an isNew
 * flag that nothing in this class sets.
 */
namespace Solmedex.Model.Tables
{
    public  class Req_RequestTypeUserRel
    {
        public long RequestTypeUserRel_ID { get; set; }
        public long RequestTypeUserRel_Branch_Ref { get; set; }
        public long RequestTypeUserRel_RequestType_Ref { get; set; }
        public long RequestTypeUserRel_User_Ref { get; set; }
        public string RequestType_Name { get; set; }

        public bool isNew { get; set; }
    }
}
