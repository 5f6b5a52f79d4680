/*
 * Holds one settings record tied to a required branch ID and an optional department ID. It also
 * carries a date window and switches for manual payment, file upload, pictures, debtors, students
 * and guests.
 */
namespace Solmedex.Model.Tables
{
    using System;

    public class Por_FreeExamSetting
    {
        public long FreeExamSetting_ID { get; set; }
        public long FreeExamSetting_Branch_Ref { get; set; }
        public long? FreeExamSetting_Department_Ref { get; set; }
        /// <summary>
        /// Nothing in this class keeps BeginDate at or before EndDate. Both read DateTime.MinValue
        /// until set.
        /// </summary>
        public DateTime FreeExamSetting_BeginDate { get; set; }
        public DateTime FreeExamSetting_EndDate { get; set; }
        public bool FreeExamSetting_ManualPayment { get; set; }
        public bool FreeExamSetting_FileUpload { get; set; }
        public bool FreeExamSetting_SendPicture { get; set; }
        public bool FreeExamSetting_PreventDebtor { get; set; }
        public bool FreeExamSetting_StudentOK { get; set; }
        public bool FreeExamSetting_GuestOK { get; set; }
        public string Department_Name { get; set; }
    }
}
