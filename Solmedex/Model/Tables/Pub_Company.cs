/*
 * Holds one company's profile and settings as flat auto-properties with no logic or validation, so
 * until a caller sets them strings are null, numbers 0 and bools false. The properties run from
 * contact and address data, through social links and map coordinates, to registration, password,
 * streaming watermark, signature and tax settings. The four trailing counts are plain long values
 * that nothing in the class computes or refreshes, so they hold only what the code filling the
 * object puts there.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Pub_Company
    {
        public long Company_ID { get; set; }
        public string Company_Name { get; set; }
        public string Company_LName { get; set; }
        public string Company_Code { get; set; }
        public string Company_Phone { get; set; }
        public string Company_Fax { get; set; }
        public string Company_EconomicCode { get; set; }
        public string Company_EMail { get; set; }
        public string Company_Address { get; set; }
        public string Company_LAddress { get; set; }
        public string Company_WebSite { get; set; }
        /// <summary>
        /// Province and city refs are nullable, so a company with no location stored carries null
        /// rather than 0 and must be checked before use.
        /// </summary>
        public Nullable<long> Company_Province_Ref { get; set; }
        public Nullable<long> Company_City_Ref { get; set; }
        public string Company_About { get; set; }
        public string Company_Manager { get; set; }



        public string Company_Picture { get; set; }


        public string Company_Facebook { get; set; }
        public string Company_Twitter { get; set; }
        public string Company_Instagram { get; set; }
        public string Company_Telegram { get; set; }
        public string Company_Whatsapp { get; set; }
        public string Company_Aparat { get; set; }
        public string Company_Google { get; set; }

        /// <summary>
        /// Latitude and longitude are non-nullable doubles, so an unset location reads as 0, 0 and
        /// cannot be told apart from a real point at those coordinates.
        /// </summary>
        public double Company_Latitude { get; set; }
        public double Company_Longitude { get; set; }

        public byte Company_MoneyUnit { get; set; }

        /// <summary>
        /// The percent is a double with no range check, while the count is a byte holding 0 to 255.
        /// </summary>
        public double Company_MaxRegDiscountPercent { get; set; }
        public byte Company_MaxRegDiscountCount { get; set; }
        /// <summary>
        /// A single char that reads as the null character when never set.
        /// </summary>
        public char Company_AssetSeparator { get; set; }
        public byte Company_PasswordType { get; set; }
        public string Company_DefaultPassword { get; set; }
        public bool Company_AttachmentFileNecessary { get; set; }
        public bool Company_AttendanceAllStudentsInSession { get; set; }
        /// <summary>
        /// A byte percent, so it holds 0 to 255, and nothing here limits it to 100.
        /// </summary>
        public byte Company_TeacherPaymentPercent { get; set; }
        public bool Company_NCodeForTafsily { get; set; }
        public string Company_LoginPageBg { get; set; }



        public string Company_LoginPageUrl { get; set; }

        public string Company_BackupTime { get; set; }



        public string Company_CertificateHtml { get; set; }



        public string Company_Stream_Url { get; set; }


        public string Company_Stream_User { get; set; }


        public string Company_Stream_Password { get; set; }


        public string Company_Stream_BrandLogo { get; set; }

        public bool Company_Stream_DRM_Enable { get; set; }
        public bool Company_Stream_DRM_FullName { get; set; }
        public bool Company_Stream_DRM_NCode { get; set; }
        public bool Company_Stream_DRM_Mobile { get; set; }
        public string Company_Stream_WatermarkPosition { get; set; }
        /// <summary>
        /// Time and font size are ints and opacity a double, with no range enforced here and no
        /// unit fixed by this class.
        /// </summary>
        public int Company_Stream_DRM_Time { get; set; }

        public int Company_Stream_DRM_FontSize { get; set; }


        public string Company_Stream_DRM_Color { get; set; }

        public double Company_Stream_DRM_Opacity { get; set; }

        public int Company_CustomerNo { get; set; }

        public string Company_SignatureH { get; set; }


        public string Company_SignatureB { get; set; }


        public string Company_SignatureM { get; set; }


        public string Company_PublicKey { get; set; }

        public long Company_TaxCounter { get; set; }


        public string Company_TaxRegCode { get; set; }


        public string Company_TaxPrivateKey { get; set; }


        public string Company_TaxPublicKey { get; set; }


        public string Company_ShenaseHafeze { get; set; }

        public long BranchCount { get; set; }
        public long CourseCount { get; set; }
        public long TeacherCount { get; set; }
        public long StudentCount { get; set; }
    }
}
