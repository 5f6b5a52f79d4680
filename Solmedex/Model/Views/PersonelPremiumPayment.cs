/*
 * Wide property-only row combining a premium detail line with payment, cash and credit fields, so
 * one object carries a detail, its payment and any linked cash or credit entry. Cash_ fields are
 * all nullable or strings, and Credit_ fields are too except Credit_Number. Core Payment_ fields
 * such as Payment_ID, Payment_Price and Payment_Date are not nullable, so a row can hold a payment
 * with no cash or credit values. Nothing is computed; values are stored as assigned.
 */
using System;
using System.Security;

using System;

namespace Solmedex.Model.Views
{
    public class PersonelPremiumPayment
    {
        /// <summary>
        /// Byte? codes can be null, unlike Payment_Kind, which always has a value.
        /// </summary>
        public Byte? Cash_Kind { get; set; }

        public Byte? Cash_Type { get; set; }

        public Byte Payment_Kind { get; set; }

        public Byte? PaymentType_Type { get; set; }

        public Int32 PersonelPremiumDtl_Day { get; set; }

        public Int32 PersonelPremiumDtl_Hour { get; set; }

        public Int32 PersonelPremiumDtl_Minute { get; set; }

        /// <summary>
        /// Int32 here but Int64 in PersonelPremiumDetails, so copying from that type needs a
        /// narrowing cast.
        /// </summary>
        public Int32 PremiumType_Operation { get; set; }

        public Int32? Cash_Wage { get; set; }

        public Int64? Cash_Coll { get; set; }

        /// <summary>
        /// The PayTo_ group mirrors the Coll, Moin and Joz1 to Joz5 references of the Cash_ group
        /// below, each a separate nullable Int64.
        /// </summary>
        public Int64? Cash_PayTo_Joz5 { get; set; }

        public Int64? Cash_PayTo_Coll { get; set; }

        public Int64? Cash_PayTo_Moin { get; set; }

        public Int64? Cash_PayTo_Joz1 { get; set; }

        public Int64? Cash_PayTo_Joz2 { get; set; }

        public Int64? Cash_PayTo_Joz3 { get; set; }

        public Int64? Cash_PayTo_Joz4 { get; set; }

        public Int64? Cash_Moin { get; set; }

        public Int64? Cash_Joz1 { get; set; }

        public Int64? Cash_Joz2 { get; set; }

        public Int64? Cash_Joz3 { get; set; }

        public Int64? Cash_Joz4 { get; set; }

        public Int64? Cash_Joz5 { get; set; }

        public String Cash_ChequeNumber { get; set; }

        public String Cash_RefferenceNumber { get; set; }

        public Decimal PersonelPremiumDtl_Price { get; set; }

        /// <summary>
        /// Of the three amounts, Cash_Price and Credit_Price are nullable and Payment_Price always
        /// holds a value; no relation between them is enforced here.
        /// </summary>
        public Decimal? Cash_Price { get; set; }

        public Decimal Payment_Price { get; set; }

        public Decimal? Credit_Price { get; set; }

        public DateTime? PersonelPremiumDtl_FromDate { get; set; }

        public DateTime? PersonelPremiumDtl_ToDate { get; set; }

        public DateTime? Cash_RegDate { get; set; }

        public DateTime? Cash_Date { get; set; }

        public DateTime? Cash_ChequeDate { get; set; }

        public DateTime Payment_Date { get; set; }

        public DateTime? Credit_Date { get; set; }

        /// <summary>
        /// Nullable Boolean, so null is a third state besides true and false; Payment_IsReturn and
        /// Payment_IsDue cannot be null.
        /// </summary>
        public Boolean? Cash_Cancel { get; set; }

        public Boolean? Cash_Archive { get; set; }

        public Boolean Payment_IsReturn { get; set; }

        public Boolean Payment_IsDue { get; set; }

        public Int64 PersonelPremiumDtl_ID { get; set; }

        public Int64 PersonelPremiumDtl_PersonelPremium_Ref { get; set; }

        public Int64 PersonelPremiumDtl_Customer_Ref { get; set; }

        /// <summary>
        /// The only non-nullable Credit_ field, so it holds a number, 0 if never set, even when
        /// Credit_ID is null.
        /// </summary>
        public Int64 Credit_Number { get; set; }

        public Int64? Cash_ID { get; set; }

        public Int64? Cash_Branch_Ref { get; set; }

        public Int64? Cash_Year_Ref { get; set; }

        public Int64? Credit_Year_Ref { get; set; }

        public Int64? Credit_Department_Ref { get; set; }

        public Int64? Credit_Term_Ref { get; set; }

        public Int64? Credit_User_Ref { get; set; }

        public Int64? Credit_Customer_Ref { get; set; }

        public Int64? Credit_ChargePlace_Ref { get; set; }

        public Int64? Credit_Cash_Ref { get; set; }

        public Int64? Credit_Credit_Ref { get; set; }

        public String Credit_Description { get; set; }

        /// <summary>
        /// One nullable reference for each kind of link a payment can have; zero, one or several
        /// may be set, as nothing here checks them.
        /// </summary>
        public Int64? Payment_ExamRegistration_Ref { get; set; }

        public Int64? Payment_PaymentDue_Ref { get; set; }

        public Int64? Payment_PersonelPremiumDtl_Ref { get; set; }

        public Int64? Payment_Credit_Ref { get; set; }

        public Int64? Credit_ID { get; set; }

        public Int64? Credit_Branch_Ref { get; set; }

        public Int64? Payment_Cash_Ref { get; set; }

        public Int64? Payment_Registration_Ref { get; set; }

        public Int64? Payment_WaitingList_Ref { get; set; }

        public Int64? Payment_CertificateRequest_Ref { get; set; }

        public Int64? Payment_Document_Ref { get; set; }

        public Int64? Payment_PersonelPayment_Ref { get; set; }

        public Int64? Cash_Cash_Ref { get; set; }

        public Int64? Cash_OnlinePayment_Ref { get; set; }

        public Int64? Cash_Number { get; set; }

        /// <summary>
        /// Payment_ID, Payment_Branch_Ref and Payment_Customer_Ref are non-nullable, unlike Cash_ID
        /// and Credit_ID.
        /// </summary>
        public Int64 Payment_ID { get; set; }

        public Int64 Payment_Branch_Ref { get; set; }

        public Int64 Payment_Customer_Ref { get; set; }

        public Int64? Cash_Department_Ref { get; set; }

        public Int64? Cash_Term_Ref { get; set; }

        public Int64? Cash_User_Ref { get; set; }

        public Int64? Cash_Customer_Ref { get; set; }

        public Int64? Cash_Account_Ref { get; set; }

        public Int64? Cash_PaymentType_Ref { get; set; }

        public Int64? Cash_ChargePlace_Ref { get; set; }

        public Int64? Cash_PayTo_Ref { get; set; }

        /// <summary>
        /// CashDtl_ prefix differs from Cash_ but this reference is likewise nullable.
        /// </summary>
        public Int64? CashDtl_WorkBook_Ref { get; set; }

        public String PersonelPremiumDtl_BeginTime { get; set; }

        public String PersonelPremiumDtl_EndTime { get; set; }

        public String PersonelPremium_Name { get; set; }

        public String PremiumType_Name { get; set; }

        public String Cash_DocNumber { get; set; }

        public String Cash_BankName { get; set; }

        public String Cash_BranchName { get; set; }

        public String Cash_PayTo { get; set; }

        public String ChargePlace_Name { get; set; }

        public String Department_Name { get; set; }

        public String Term_Name { get; set; }

        public String User_Fname { get; set; }

        public String User_LName { get; set; }

        public String Customer_LLName { get; set; }

        public String Customer_NCode { get; set; }

        public String Customer_Picture { get; set; }

        public String CustomerBranchRel_Code { get; set; }

        public String PaymentType_Name { get; set; }

        public String Account_Name { get; set; }

        public String Cash_For { get; set; }

        public String Cash_Description { get; set; }

        public String Cash_Barat { get; set; }

        public String Cash_Picture { get; set; }

        public String Customer_FName { get; set; }

        public String Customer_LName { get; set; }

        public String Customer_LFName { get; set; }

        public String PayTo_FName { get; set; }

        public String PayTo_LName { get; set; }

        /// <summary>
        /// Both are nullable and only stored; nothing in this class reads them.
        /// </summary>
        public Int64? UserAccountRel_ID { get; set; }

        public Int64? UserDepartmentRel_ID { get; set; }

    }
}
