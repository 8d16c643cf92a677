/*
 * Serializable row identifying a store receipt by company, store and optional destination point.
 */
using System;

namespace Ellenia.Pawnshop.Services.Model
{
    [Serializable]
    public class StoreReceiptsToUseView
    {
        public int Id { get; set; }

        public int IdCompany { get; set; }

        public int IdStore { get; set; }

        public Core.Services.Model.Number ReceiptNo { get; set; }

        public string Symbol { get; set; }

        /// <summary>
        /// With a Symbol, the number and symbol are joined by a space; without one, a null
        /// ReceiptNo yields null.
        /// </summary>
        public string FullReceiptNo => !string.IsNullOrEmpty(Symbol) ? ReceiptNo + " " + Symbol : ReceiptNo?.ToString();

        public int? IdDestinationPoint { get; set; }
    }
}
