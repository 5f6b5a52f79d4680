/*
 * Flat read model for one teacher work entry, together with a premium detail row and premium
 * display values. Of the three TeacherWork_..._PersonelPremiumDtl_Ref properties, only the first
 * is non-nullable. The count and hour variants are null when unset.
 */
namespace Solmedex.Model.Views
{
    public class TeacherWorks
    {
        public long TeacherWork_ID { get; set; }
        public long TeacherWork_Teacher_Ref { get; set; }
        public long TeacherWork_Class_Ref { get; set; }
        public long TeacherWork_PersonelPremiumDtl_Ref { get; set; }
        public long? TeacherWork_Count_PersonelPremiumDtl_Ref { get; set; }
        public long? TeacherWork_Hour_PersonelPremiumDtl_Ref { get; set; }
        /// <summary>
        /// TeacherWork_SessionCount is a long here but an int on TeacherClassSessionsSalary, so
        /// assigning it there needs an explicit cast.
        /// </summary>
        public long TeacherWork_SessionCount { get; set; }
        public decimal TeacherWork_PayPrice { get; set; }
        public int TeacherWork_Hour { get; set; }
        public int TeacherWork_Minute { get; set; }


        public long PersonelPremiumDtl_ID { get; set; }
        public long PersonelPremiumDtl_PersonelPremium_Ref { get; set; }
        public long PersonelPremiumDtl_Customer_Ref { get; set; }
        public System.DateTime? PersonelPremiumDtl_FromDate { get; set; }
        public System.DateTime? PersonelPremiumDtl_ToDate { get; set; }
        /// <summary>
        /// Begin and end times are strings next to nullable From and To dates, and nothing here
        /// parses or orders them.
        /// </summary>
        public string PersonelPremiumDtl_BeginTime { get; set; }
        public string PersonelPremiumDtl_EndTime { get; set; }
        public int PersonelPremiumDtl_Day { get; set; }
        public int PersonelPremiumDtl_Hour { get; set; }
        public int PersonelPremiumDtl_Minute { get; set; }
        public decimal PersonelPremiumDtl_Price { get; set; }

        public string PersonelPremium_Name { get; set; }
        public int PremiumType_Operation { get; set; }
        public string PremiumType_Name { get; set; }
    }
}
