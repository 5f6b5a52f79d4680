/*
 * Holds only an entry's WaitingList_ID and its money fields, all decimal. This includes
 * WaitingList_Tax and WaitingList_ForceTax, which are ints on WaitingList and
 * WaitingListFinancial, so assigning from those classes widens implicitly without loss.
 */
namespace Solmedex.Model.Views
{
    public class WaitingListPrices
    {
        public long WaitingList_ID { get; set; }
        public decimal WaitingList_Salary { get; set; }
        public decimal WaitingList_FinalSalary { get; set; }
        public decimal WaitingList_Paid { get; set; }
        public decimal WaitingList_Return { get; set; }
        public decimal WaitingList_Remain { get; set; }
        public decimal WaitingList_Discount { get; set; }

        public decimal WaitingList_Stuff { get; set; }
        public decimal WaitingList_CancelWage { get; set; }
        public decimal WaitingList_ForceTax { get; set; }
        public decimal WaitingList_Tax { get; set; }
    }
}
