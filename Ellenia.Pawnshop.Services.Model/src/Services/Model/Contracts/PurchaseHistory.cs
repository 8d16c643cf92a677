/*
 * Extends the contract history with a PurchaseState and picks the amounts to pay by purchase
 * subtype.
 */
using System;
using System.Collections.Generic;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    [Serializable]
    public class PurchaseHistory : ContractHistory
    {
        public PurchaseHistory()
        {
            State = new PurchaseState();
        }

        public PurchaseHistory(IList<Event> events, PurchaseState state) : base(events)
        {
            State = state;
        }

        public Purchase Purchase
        {
            get { return Contract as Purchase; }
        }

        public PurchaseState State { get; private set; }

        public decimal AmountToPay
        {
            // For Sale and PurchaseForSale it returns the purchase amount, which must then be set,
            // because reading .Value on null throws. Every other subtype uses what remains to pay
            // on the advance.
            get { return Purchase.Type.IsOneOf(ContractSubType.Sale, ContractSubType.PurchaseForSale) ? State.PurchaseAmount.Value : State.Advance.ToPay; }
        }

        public decimal ChargeToPay
        {
            // Follows the same split: for the two subtypes it returns the current profit, which
            // must be set. Otherwise it returns what remains to pay on all withdrawals.
            get { return Purchase.Type.IsOneOf(ContractSubType.Sale, ContractSubType.PurchaseForSale) ? State.CurrentProfit.Value : State.WithdrawalAll.ToPay; }
        }
    }
}
