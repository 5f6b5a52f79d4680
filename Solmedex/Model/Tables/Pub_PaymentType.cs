/*
 * A company payment type described by independent flags for date, electronic payment, import,
 * export, lock and archive, plus a byte Type and a short Kind code that this class does not
 * interpret.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_PaymentType
    {
        public long PaymentType_ID { get; set; }
        public long PaymentType_Company_Ref { get; set; }
        public string PaymentType_Name { get; set; }
        public bool PaymentType_HasDate { get; set; }
        public bool PaymentType_EPayment { get; set; }
        public byte PaymentType_Type { get; set; }
        public short PaymentType_Kind { get; set; }
        public bool PaymentType_ImportType { get; set; }
        public bool PaymentType_ExportType { get; set; }
        public bool PaymentType_Locked { get; set; }
        public bool PaymentType_Archive { get; set; }
    }
}
