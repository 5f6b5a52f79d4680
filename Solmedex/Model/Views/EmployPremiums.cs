/*
 * Flat pairing of an employ-premium row with the premium-type row it references, for reading only.
 * The two halves have overlapping flags with matching names, and nothing here keeps them in
 * agreement or picks one over the other.
 */
namespace Solmedex.Model.Views
{
    public class EmployPremiums
    {
        public long EmployPremium_ID { get; set; }
        public long EmployPremium_EmployType_Ref { get; set; }
        public long EmployPremium_PremiumType_Ref { get; set; }
        /// <summary>
        /// A bool, so this "type" has only two states; this class attaches no meaning to them.
        /// </summary>
        public bool EmployPremium_Type { get; set; }
        /// <summary>
        /// The formula and its description are free strings; nothing here parses or evaluates them.
        /// </summary>
        public string EmployPremium_Formula { get; set; }
        public string EmployPremium_FormulaDes { get; set; }
        /// <summary>
        /// These flags copy the names of the PremiumType_ flags further down, but each pair is set
        /// on its own and may differ.
        /// </summary>
        public bool EmployPremium_IsImpost { get; set; }
        public bool EmployPremium_IsAssure { get; set; }
        public bool EmployPremium_IsSanavat { get; set; }
        public bool EmployPremium_IsHandsel { get; set; }
        public int EmployPremium_TimeType { get; set; }
        public long PremiumType_ID { get; set; }
        public long PremiumType_Company_Ref { get; set; }
        public long? PremiumType_Branch_Ref { get; set; }
        public string PremiumType_Name { get; set; }
        public string PremiumType_Parameter { get; set; }
        public int PremiumType_Kind { get; set; }
        public int PremiumType_Effect { get; set; }
        public int PremiumType_Operation { get; set; }
        public bool PremiumType_IsAssure { get; set; }
        public bool PremiumType_IsImpost { get; set; }
        public bool PremiumType_IsSanavat { get; set; }
        public bool PremiumType_IsHandsel { get; set; }
        public int PremiumType_TypeCode { get; set; }
        public bool PremiumType_IsPay { get; set; }
        /// <summary>
        /// Five separate int columns, all defaulting to 0. No rule joining them into one code is
        /// kept in this class.
        /// </summary>
        public int PremiumType_Coll { get; set; }
        public int PremiumType_Moin { get; set; }
        public int PremiumType_Joz1 { get; set; }
        public int PremiumType_Joz2 { get; set; }
        public int PremiumType_Joz3 { get; set; }
        public int PremiumType_Joz4 { get; set; }
        public bool PremiumType_IsTafsily { get; set; }
    }
}
