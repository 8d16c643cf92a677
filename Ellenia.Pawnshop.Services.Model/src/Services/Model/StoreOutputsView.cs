/*
 * Serializable row for one outgoing store document, with type, destination point, description,
 * quantity, amounts, document and external numbers, date, customer text and destination name.
 * QuantityDescription is recomputed from Unit and Quantity by Thing.GetQuantityDesc on each read.
 */
namespace Ellenia.Pawnshop.Services.Model
{
    using System;

    using Ellenia.Core.Services.Model;
    using Ellenia.Pawnshop.Services.Model.Contracts;

    [Serializable]
    public class StoreOutputsView
    {
        public int Id { get; set; }


        public int DocType { get; set; }

        public int IdCompany { get; set; }
        /// <summary>
        /// The destination point id may be null, and ToPoint holds the name shown for it.
        /// </summary>
        public int? IdDestinationPoint { get; set; }

        public string Description { get; set; }

        public decimal? Quantity { get; set; }
        public int Unit { get; set; }

        public string QuantityDescription
        {
            get { return Thing.GetQuantityDesc(Unit, Quantity); }
        }

        public decimal? Amount { get; set; }
        public decimal? TotalAmount { get; set; }

        public Number DocumentNo { get; set; }
        public DateTime? Date { get; set; }

        public string Customer { get; set; }

        public string ExternalNo { get; set; }

        public string ToPoint { get; set; }
    }
}
