/*
 * Serializable sales row per store and category, holding alienation and sale totals, profit, unit
 * and quantity.
 */
using System;

namespace Ellenia.Pawnshop.Services.Model
{
    [Serializable]
    public class SalesByCategory
    {
        public int IdStore { get; set; }
        public int Category { get; set; }
        public string CategoryDescription { get; set; }
        public int Unit { get; set; }
        public int? Trial { get; set; }
        public decimal? Quantity { get; set; }
        /// <summary>
        /// Built on each read by Thing.GetQuantityDesc from Unit and Quantity.
        /// </summary>
        public string QuantityDescription => Ellenia.Pawnshop.Services.Model.Contracts.Thing.GetQuantityDesc(this.Unit, this.Quantity);
        public decimal AlienationTotalValue { get; set; }
        public decimal SaleTotalValue { get; set; }
        public decimal Profit { get; set; }
    }
}
