/*
 * Holds one settings record shaped like Por_FreeExamSetting: a branch, an optional department, a
 * date window and switches for payment, upload, picture, debtor, student and guest. It adds three
 * tax switches: TaxStuff, Tax and ForceTax.
 */
namespace Solmedex.Model.Tables
{
    using System;

    public class Por_WaitSetting
    {
        public long WaitSetting_ID { get; set; }
        public long WaitSetting_Branch_Ref { get; set; }
        public long? WaitSetting_Department_Ref { get; set; }
        /// <summary>
        /// Nothing in this class keeps BeginDate before EndDate. Both read DateTime.MinValue until
        /// set.
        /// </summary>
        public DateTime WaitSetting_BeginDate { get; set; }
        public DateTime WaitSetting_EndDate { get; set; }
        public bool WaitSetting_ManualPayment { get; set; }
        public bool WaitSetting_FileUpload { get; set; }
        public bool WaitSetting_SendPicture { get; set; }
        public bool WaitSetting_PreventDebtor { get; set; }
        public bool WaitSetting_StudentOK { get; set; }
        public bool WaitSetting_GuestOK { get; set; }
        public bool WaitSetting_TaxStuff { get; set; }
        /// <summary>
        /// Tax and ForceTax are independent bools, so ForceTax can be true while Tax is false.
        /// </summary>
        public bool WaitSetting_Tax { get; set; }
        public bool WaitSetting_ForceTax { get; set; }

        public string Department_Name { get; set; }
    }
}
