/*
 * Serializable totals per category and unit, deriving average prices and quantity labels for both
 * the regular and the alienation amounts.
 */
using System;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Services.Model
{
    [Serializable]
    public class StoreReceiptSummary
    {
        public int Category { get; set; }

        public int Unit { get; set; }

        public decimal Quantity { get; set; }

        public string QuantityDescription => Thing.GetQuantityDesc(Unit, Quantity);

        public decimal Value { get; set; }

        /// <summary>
        /// A zero or negative Quantity returns 0 instead of dividing. Otherwise, for example, 10.00
        /// / 3 = 3.333… rounds to 3.33, and a midpoint such as .125 rounds away from zero to .13.
        /// </summary>
        public decimal Price => Quantity <= 0 ? 0 : Math.Round(Value/Quantity, 2, MidpointRounding.AwayFromZero);

        public decimal AlienationQuantity { get; set; }

        public decimal AlienationValue { get; set; }

        public decimal AlienationPrice => AlienationQuantity <= 0 ? 0 : Math.Round(AlienationValue/AlienationQuantity, 2, MidpointRounding.AwayFromZero);

        public string AlienationQuantityDescription => Thing.GetQuantityDesc(Unit, AlienationQuantity);
    }
}
