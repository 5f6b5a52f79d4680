/*
 * A phone type whose company ref is nullable, so a row can hold no company.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Pub_PhoneType
    {
        public long PhoneType_ID { get; set; }
        public Nullable<long> PhoneType_Company_Ref { get; set; }
        public string PhoneType_Name { get; set; }
    }
}
