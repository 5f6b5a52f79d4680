/*
 * Holds one credit row: its ID and number, plus a nullable customer reference, date and price, and
 * a description.
 */
using System;

namespace Solmedex.Model.Views
{
    public class Credits
    {
        public long Credit_ID { get; set; }
        public long Credit_Number { get; set; }
        public long? Credit_Customer_Ref { get; set; }
        public DateTime? Credit_Date { get; set; }
        public decimal? Credit_Price { get; set; }
        public string Credit_Description { get; set; }
    }
}
