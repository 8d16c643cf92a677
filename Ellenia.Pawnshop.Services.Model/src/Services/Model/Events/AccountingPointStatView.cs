/*
 * Carries one point's contract, prolongation, cancellation and store purchase/profit figures, and
 * can be combined with + into a running total. TotalProfit is computed on read from the five
 * profit fields, so it needs no copying when rows are added.
 */
using System;
using Ellenia.Core.Services;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    [Serializable]
    public class AccountingPointStatView
    {

        public int PointId { get; set; }

        public String PointSymbol { get; set; }

        public String PointAddress { get; set; }

        public Int32 ContractCount { get; set; }

        public Decimal ContractValue { get; set; }

        public Int32 ProlongedCount { get; set; }

        public Decimal ProlongedValue { get; set; }

        public Decimal ProlongedProfit { get; set; }

        public Decimal ProlongedReturns { get; set; }

        public Int32 CanceledCount { get; set; }

        public Decimal CanceledValue { get; set; }

        public Decimal CanceledProfit { get; set; }

        public Decimal StoreGoldPurchaseValue { get; set; }

        public Decimal StoreGoldProfitValue { get; set; }

        public Decimal StoreSilverPurchaseValue { get; set; }

        public Decimal StoreSilverProfitValue { get; set; }

        public Decimal StoreOthersPurchaseValue { get; set; }

        public Decimal StoreOthersProfitValue { get; set; }

        /// <summary>
        /// Only the five profit fields enter this sum; ContractValue, ProlongedValue,
        /// ProlongedReturns, CanceledValue and the purchase values do not.
        /// </summary>
        public Decimal TotalProfit { get { return ProlongedProfit + CanceledProfit + StoreGoldProfitValue + StoreSilverProfitValue + StoreOthersProfitValue; } }

        /// <summary>
        /// Builds a new object and leaves both operands unchanged. Identity fields come from the
        /// left operand only, so summing several points yields a row labelled with the first one.
        /// Counts and amounts are added field by field, e.g. ContractCount 3 + 4 gives 7. A null
        /// operand throws NullReferenceException.
        /// </summary>
        public static AccountingPointStatView operator +(AccountingPointStatView a, AccountingPointStatView b)
        {
            return new AccountingPointStatView()
            {
                PointId = a.PointId,
                PointSymbol = a.PointSymbol,
                PointAddress = a.PointAddress,
                ContractCount = a.ContractCount + b.ContractCount,
                ContractValue = a.ContractValue + b.ContractValue,
                ProlongedCount = a.ProlongedCount + b.ProlongedCount,
                ProlongedValue = a.ProlongedValue + b.ProlongedValue,
                ProlongedProfit = a.ProlongedProfit + b.ProlongedProfit,
                ProlongedReturns = a.ProlongedReturns + b.ProlongedReturns,
                CanceledCount = a.CanceledCount + b.CanceledCount,
                CanceledValue = a.CanceledValue + b.CanceledValue,
                CanceledProfit = a.CanceledProfit + b.CanceledProfit,
                StoreGoldPurchaseValue = a.StoreGoldPurchaseValue + b.StoreGoldPurchaseValue,
                StoreGoldProfitValue = a.StoreGoldProfitValue + b.StoreGoldProfitValue,
                StoreSilverPurchaseValue = a.StoreSilverPurchaseValue + b.StoreSilverPurchaseValue,
                StoreSilverProfitValue = a.StoreSilverProfitValue + b.StoreSilverProfitValue,
                StoreOthersPurchaseValue = a.StoreOthersPurchaseValue + b.StoreOthersPurchaseValue,
                StoreOthersProfitValue = a.StoreOthersProfitValue + b.StoreOthersProfitValue
            };
        }

    }

}
