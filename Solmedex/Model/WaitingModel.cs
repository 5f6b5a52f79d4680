/*
 * Pairs one waiting-list entry with the list of basket discounts that go with it.
 */
using System.Collections.Generic;
using Solmedex.Model.Tables;
using Solmedex.Model.Views;

namespace Solmedex.Model
{
    public class WaitingModel
    {
        public WaitingList Waiting { get; set; }
        public List<RegBasketDiscount> DiscountList { get; set; }
    }
}
