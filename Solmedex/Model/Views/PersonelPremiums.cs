/*
 * Property-only row joining PersonelPremium_ fields with the PremiumType_ fields of its type.
 * PremiumType_Effect and PremiumType_Operation are Int32 here, and the Effect codes 0, 1 and 2 are
 * the ones PersonelPaymentsDetails branches on.
 */
using System;
using System.Security;

using System;

namespace Solmedex.Model.Views
{
    public class PersonelPremiums
    {
        public Int64 PersonelPremium_ID { get; set; }

        public Int64 PersonelPremium_Branch_Ref { get; set; }

        public Int64 PersonelPremium_PremiumType_Ref { get; set; }

        public String PersonelPremium_Name { get; set; }

        public DateTime PersonelPremium_Date { get; set; }

        public Byte PersonelPremium_Type { get; set; }

        public String PremiumType_Name { get; set; }

        public Int32 PremiumType_TypeCode { get; set; }

        public Int32 PremiumType_Kind { get; set; }

        public Int32 PremiumType_Effect { get; set; }

        public Int32 PremiumType_Operation { get; set; }

        public Boolean PremiumType_IsPay { get; set; }

    }
}
