/*
 * Holds the purchase and sale amounts of a sale and derives the current value and profit from
 * them.
 */
namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    using System;

    [Serializable]
    public class SalesAmounts
    {
        public decimal? CurrentProfit { get; set; }

        public decimal? CurrentValue
        {
            get
            {
                decimal purchase = this.PurchaseAmount;

                // Returns null when CurrentProfit is null, otherwise purchase plus profit, e.g.
                // 100 + 20 = 120.
                return this.CurrentProfit != null ? purchase + this.CurrentProfit : null;
            }
        }

        public decimal PurchaseAmount { get; set; }

        public decimal SaleAmount { get; set; }

        public decimal RemainToSell { get; set; }

        /// <summary>
        /// Sale minus purchase, negative on a loss, e.g. 80 - 100 = -20.
        /// </summary>
        public decimal Profit { get { return this.SaleAmount - this.PurchaseAmount; } }
    }
}
