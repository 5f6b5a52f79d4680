/*
 * Groups one Classes entry as Basket with its Edu_ClassStuffRel and RegBasketDiscount lists, which
 * start out null.
 */
using System.Collections.Generic;
using Solmedex.Model.Tables;
using Solmedex.Model.Views;

namespace Solmedex.Model
{
    public class RegisterModel
    {
        public Classes Basket { get; set; }
        public List<Edu_ClassStuffRel> StuffList { get; set; }
        public List<RegBasketDiscount> DiscountList { get; set; }
    }
}
