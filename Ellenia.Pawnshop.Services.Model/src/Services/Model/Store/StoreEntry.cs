/*
 * Serializable stock entry for one thing, optionally tied to a contract. Its three totals multiply
 * nullable unit values by Quantity.
 */
using System;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Services.Model.Store
{
    [Serializable]
    public class StoreEntry
    {
        /// <summary>
        /// Both constructors start in store 1 with a quantity of one, so the totals equal the unit
        /// values until Quantity changes.
        /// </summary>
        public StoreEntry()
        {
            IdStore = 1;
            Quantity = 1.0M;
        }

        public StoreEntry(Contract contract)
        {
            IdStore = 1;
            Contract = contract;
            Quantity = 1.0M;
        }

        public int Id { get; set; }

        public Contract Contract { get; set; }

        public Thing Thing { get; set; }

        public int IdStore { get; set; }

        public decimal? EstimatedValue { get; set; }

        /// <summary>
        /// This is lifted multiplication: a null EstimatedValue gives null, and 120.50 at Quantity
        /// 2 gives 241.00. The other two totals follow the same rule.
        /// </summary>
        public decimal? EstimatedTotalValue => EstimatedValue * Quantity;

        public decimal? AlienationValue { get; set; }

        public decimal? AlienationTotalValue => AlienationValue * Quantity;

        public decimal? NetValue { get; set; }

        public decimal? NetValueTotal => NetValue * Quantity;

        public int? IdAlienation { get; set; }

        public int? AlienationType { get; set; }

        public decimal? Price { get; set; }

        public decimal Quantity { get; set; }

        public decimal? CurrentQuantity { get; set; }
    }
}
