/*
 * Links one user to one department within a branch, with the department's name and its integer
 * Department_AccCode. isNew defaults to false and nothing here sets it.
 */
namespace Solmedex.Model.Views
{
    public class UserDepartments
    {
        public long UserDepartmentRel_ID { get; set; }
        public long UserDepartmentRel_User_Ref { get; set; }
        public long UserDepartmentRel_Department_Ref { get; set; }
        public long UserDepartmentRel_Branch_Ref { get; set; }

        public string Department_Name { get; set; }
        public int Department_AccCode { get; set; }

        public bool isNew { get; set; }
    }
}
