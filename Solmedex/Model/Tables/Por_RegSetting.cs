/*
 * Holds one registration settings record: a required branch ID, an optional department ID and a
 * begin/end date window. A long list of bool switches covers checks, payment, stuff, uploads,
 * pictures, debtors, tax handling and whether students or guests may register. Department_Name
 * travels beside the department ID, and nothing in this class keeps the two in step.
 */
namespace Solmedex.Model.Tables
{
    using System;

    public class Por_RegSetting
    {
        public long RegSetting_ID { get; set; }
        public long RegSetting_Branch_Ref { get; set; }
        public long? RegSetting_Department_Ref { get; set; }
        public DateTime RegSetting_BeginDate { get; set; }
        public DateTime RegSetting_EndDate { get; set; }
        public bool RegSetting_CheckPassStatus { get; set; }
        public bool RegSetting_CheckOneRegister { get; set; }
        public bool RegSetting_CheckCoursePrerequisite { get; set; }
        /// <summary>
        /// The only nullable switch in this class, so it has three states: true, false, and null
        /// for unset. Code that reads it has to handle null.
        /// </summary>
        public bool? RegSetting_CheckCourseOrder { get; set; }
        public bool RegSetting_CheckClassProperty { get; set; }
        public bool RegSetting_CheckSex { get; set; }
        public bool RegSetting_ActiveStdDiscount { get; set; }
        public bool RegSetting_ManualPayment { get; set; }
        public bool RegSetting_ForcedBuyStuff { get; set; }
        /// <summary>
        /// Spelled Regsetting_ with a lowercase s, unlike the other properties. Anything that maps
        /// members by exact name must use this spelling.
        /// </summary>
        public bool Regsetting_FileUpload { get; set; }
        public bool RegSetting_SendPicture { get; set; }
        public bool RegSetting_PreventDebtorRegister { get; set; }
        /// <summary>
        /// TaxRegistration and ForceTaxRegistration are independent bools. Nothing here stops Force
        /// from being true while TaxRegistration is false.
        /// </summary>
        public bool RegSetting_TaxRegistration { get; set; }
        public bool RegSetting_ForceTaxRegistration { get; set; }
        public bool RegSetting_TaxStuff { get; set; }
        public bool RegSetting_StudentOK { get; set; }
        public bool RegSetting_GuestOK { get; set; }

        public string Department_Name { get; set; }
    }
}
