/*
 * Serializable summary row per item for the precious metals view, with category, trials, unit,
 * quantities, price and values, where every numeric figure except Unit may be null. Both quantity
 * texts are built on each read by Thing.GetQuantityDesc with the shared Unit.
 */
namespace Ellenia.Pawnshop.Services.Model
{
    using System;

    using Ellenia.Pawnshop.Services.Model.Contracts;

    [Serializable]
    public class PreciousMetalsView
    {
        /// <summary>
        /// The precious metals screen's kinds of state: the current one or the one on a day.
        /// </summary>
        public enum PreciousMetalsStatusType
        {
            Current = 0,
            OnDate = 1
        }

        public int Id { get; set; }
        public int IdCompany { get; set; }

        public string Description { get; set; }

        public int Category { get; set; }
        public string CategoryDescription { get; set; }

        public int? Trial { get; set; }
        public int? ReferenceTrial { get; set; }

        public int Unit { get; set; }

        public decimal? Quantity { get; set; }

        public string QuantityDescription
        {
            get { return Thing.GetQuantityDesc(Unit, Quantity); }
        }

        public decimal? ReferenceQuantity { get; set; }

        /// <summary>
        /// Uses the same Unit as Quantity, and a null ReferenceQuantity is passed to
        /// GetQuantityDesc unchanged.
        /// </summary>
        public string ReferenceQuantityDescription
        {
            get { return Thing.GetQuantityDesc(Unit, ReferenceQuantity); }
        }

        public decimal? Price { get; set; }
        public decimal? Value { get; set; }
        public decimal? TotalValue { get; set; }
    }
}
