/*
 * Holds the money figures of a purchase contract. Derived values combine the stored amounts and
 * settlements.
 */
using System;
using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    [Serializable]
    public class PurchaseState
    {
        /// <summary>
        /// Zero settlements mean the combined Settlement properties below always have operands,
        /// even before any payment is loaded.
        /// </summary>
        public PurchaseState()
        {
            Advance = new Settlement(0, 0);
            Withdrawal = new Settlement(0, 0);
            WithdrawalOverdue = new Settlement(0, 0);
        }

        public bool NotAllIncluded { get; set; }

        public decimal? PurchaseAmount { get; set; }

        public decimal? SaleAmount { get; set; }

        public decimal? Profit
        {
            // Lifted nullable subtraction gives null if either amount is missing, and otherwise,
            // for example, 150 - 100 = 50.
            get { return SaleAmount - PurchaseAmount; }
        }

        public decimal? CurrentProfit { get; set; }

        public decimal? CurrentValue
        {
            get { return PurchaseAmount + CurrentProfit; }
        }

        public Settlement Advance { get; set; }

        public Settlement Withdrawal { get; set; }

        public Settlement WithdrawalOverdue { get; set; }

        public Settlement WithdrawalAll
        {
            // Combined through Settlement's + operator, so WithdrawalTotal and
            // WithdrawalTotalWithoutOverdue build on the same addition.
            get { return Withdrawal + WithdrawalOverdue; }
        }

        public Settlement WithdrawalTotal
        {
            get { return Advance + WithdrawalAll; }
        }

        public Settlement WithdrawalTotalWithoutOverdue
        {
            get { return Advance + Withdrawal; }
        }

        public decimal TotalByContract
        {
            // When WithdrawalItem is null, the whole sum becomes null and the result is 0, even if
            // Advance.Due is nonzero. For example, a due of 100 with an item value of 50 gives
            // 150, and 100 with no item gives 0.
            get { return (Advance.Due + (WithdrawalItem?.Value)) ?? 0; }
        }

        public Config.WithdrawalItem WithdrawalItem { get; set; }

        public decimal? FinalPayment { get; set; }

        public decimal Overpay { get; set; }
    }
}
