/*
 * Links a class to an organization with a calculation type and two salary amounts, plus class,
 * course and customer names joined in.
 */
namespace Solmedex.Model.Views
{
    public class OrganizationClass
    {
        public long OrganizationClassRel_ID { get; set; }
        public long OrganizationClassRel_Class_Ref { get; set; }
        public long OrganizationClassRel_Organization_Ref { get; set; }
        /// <summary>
        /// A byte choice with no meaning given in this class. Both salary fields are kept whichever
        /// value it holds.
        /// </summary>
        public byte OrganizationClassRel_CalcType { get; set; }
        public decimal OrganizationClassRel_Salary { get; set; }
        public decimal OrganizationClassRel_SessionSalary { get; set; }
        public string Class_Title { get; set; }
        public string Class_Property { get; set; }
        public string Course_Name { get; set; }
        public string Customer_NCode { get; set; }
        public string Customer_FName { get; set; }
    }
}
