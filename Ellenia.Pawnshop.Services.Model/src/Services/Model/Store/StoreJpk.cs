/*
 * Holds a store symbol and four groups of StoreJpkDocument lines named PZ, WZ, RW and MM, with
 * Count summing their sizes. Each line derives its value from quantity and price and its unit
 * label from Thing.Units.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Services.Model.Store
{
    [Serializable]
    /// <summary>
    /// Wydruk na wykonanie jpk magazynowego
    /// </summary>
    public class StoreJpk
    {
        public string StoreSymbol { get; set; }
        public IEnumerable<StoreJpkDocument> PZ { get; set; }
        public IEnumerable<StoreJpkDocument> WZ { get; set; }
        public IEnumerable<StoreJpkDocument> RW { get; set; }
        public IEnumerable<StoreJpkDocument> MM { get; set; }

        /// <summary>
        /// Enumerable.Count throws ArgumentNullException on a null sequence, so all four groups
        /// must be set first. Lazy sequences are enumerated again on every read.
        /// </summary>
        public int Count => PZ.Count() + WZ.Count() + RW.Count() + MM.Count();
    }

    [Serializable]
    public class StoreJpkDocument
    {
        public string DocumentNo { get; set; }

        public DateTime Date { get; set; }

        public string Customer { get; set; }

        public string SourceDocNumber { get; set; }

        public DateTime? SourceDocDate { get; set; }

        public string FromStore { get; set; }

        public string ToStore { get; set; }

        public int ThingId { get; set; }

        public string Description { get; set; }

        public decimal Quantity { get; set; }

        public decimal Price { get; set; }

        /// <summary>
        /// Computed on each read; for example, 2.5 units at 40.00 gives 100.00.
        /// </summary>
        public decimal Value => Quantity * Price;

        public int Unit { get; set; }

        /// <summary>
        /// Looks the label up in Thing.Units, using Unit as the index.
        /// </summary>
        public string UnitDesc => Thing.Units[Unit];
    }
}
