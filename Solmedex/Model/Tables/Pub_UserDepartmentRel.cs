/*
 * Link row joining a user to a department, and also carrying the branch id.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_UserDepartmentRel
    {
        public long UserDepartmentRel_ID { get; set; }
        public long UserDepartmentRel_User_Ref { get; set; }
        public long UserDepartmentRel_Department_Ref { get; set; }
        public long UserDepartmentRel_Branch_Ref { get; set; }
    }
}
