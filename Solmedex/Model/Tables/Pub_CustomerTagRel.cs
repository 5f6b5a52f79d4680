/*
 * Attaches a tag to a customer, with a free-text description and an optional date that stays null
 * when not set.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Pub_CustomerTagRel
    {
        public long CustomerTagRel_ID { get; set; }
        public long CustomerTagRel_Customer_Ref { get; set; }
        public long CustomerTagRel_Tag_Ref { get; set; }
        public Nullable<DateTime> CustomerTagRel_Date { get; set; }
        public string CustomerTagRel_Description { get; set; }
    }
}
