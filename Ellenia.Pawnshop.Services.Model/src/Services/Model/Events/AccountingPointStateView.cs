/*
 * Snapshot of one point's contract, cash and store values, with subtotals and a grand Total
 * derived on read, and a + operator that merges two snapshots.
 */
using System;
using Ellenia.Core.Services;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    [Serializable]
    public class AccountingPointStateView
    {

        public int PointId { get; set; }

        public String PointSymbol { get; set; }

        public String PointAddress { get; set; }

        public Int32 CurrentCount { get; set; }

        public Decimal CurrentValue { get; set; }

        public Int32 OverdueCount { get; set; }

        public Decimal OverdueValue { get; set; }

        public Int32 ProlongedCount { get; set; }

        public Decimal ProlongedValue { get; set; }

        /// <summary>
        /// E.g. CurrentValue 100, OverdueValue 50 and ProlongedValue 25 give 175. The counts do not
        /// enter any total.
        /// </summary>
        public Decimal ContractTotalValue { get { return CurrentValue + OverdueValue + ProlongedValue; } }

        public Decimal CashState { get; set; }

        public Decimal StoreGoldValue { get; set; }

        public Decimal StoreSilverValue { get; set; }

        public Decimal StoreOthersValue { get; set; }

        public Decimal StoreTotalValue { get { return StoreGoldValue + StoreSilverValue + StoreOthersValue; } }

        /// <summary>
        /// Grand total of contracts, cash and store. With the 175 above, CashState 20 and
        /// StoreTotalValue 5, it is 200.
        /// </summary>
        public Decimal Total { get { return ContractTotalValue + CashState + StoreTotalValue;  } }

        /// <summary>
        /// Keeps PointId, PointSymbol and PointAddress from a and sums the rest field by field. The
        /// derived totals follow from the summed fields. Throws NullReferenceException if either
        /// side is null.
        /// </summary>
        public static AccountingPointStateView operator +(AccountingPointStateView a, AccountingPointStateView b)
        {
            return new AccountingPointStateView()
            {
                PointId = a.PointId,
                PointSymbol = a.PointSymbol,
                PointAddress = a.PointAddress,
                CurrentCount = a.CurrentCount + b.CurrentCount,
                CurrentValue = a.CurrentValue + b.CurrentValue,
                OverdueCount = a.OverdueCount + b.OverdueCount,
                OverdueValue = a.OverdueValue + b.OverdueValue,
                ProlongedCount = a.ProlongedCount + b.ProlongedCount,
                ProlongedValue = a.ProlongedValue + b.ProlongedValue,
                CashState = a.CashState + b.CashState,
                StoreGoldValue = a.StoreGoldValue + b.StoreGoldValue,
                StoreSilverValue = a.StoreSilverValue + b.StoreSilverValue,
                StoreOthersValue = a.StoreOthersValue + b.StoreOthersValue
            };
        }

    }

}
