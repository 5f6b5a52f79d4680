/*
 * Online payment row: an id, a confirmation flag and a bank reference text.
 */
namespace Solmedex.Model.Tables
{
    public class Csh_OnlinePayment
    {
        public long OnlinePayment_ID { get; set; }
        public bool OnlinePayment_Confirmed { get; set; }
        public string OnlinePayment_BankRef { get; set; }
    }
}
