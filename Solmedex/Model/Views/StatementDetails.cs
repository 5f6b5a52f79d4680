/*
 * Holds one payment line of a statement with its premium type name; isNew is a plain flag that
 * defaults to false and is never set by this type.
 */
namespace Solmedex.Model.Views
{
    public class StatementDetails
    {
        public long StatementDtl_ID { get; set; }
        public long StatementDtl_PremiumType_Ref { get; set; }
        public long StatementDtl_Statement_Ref { get; set; }
        public decimal StatementDtl_Payment { get; set; }

        public string PremiumType_Name { get; set; }
        public bool isNew { get; set; }
        public StatementDetails()
        {
        }
    }
}
