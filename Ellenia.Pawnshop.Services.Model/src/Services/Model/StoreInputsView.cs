/*
 * Serializable row for one store receipt, with contract and customer references, document type,
 * source point, description, quantity, amounts, numbers, date and display names.
 * QuantityDescription is computed on each read from Unit and Quantity by Thing.GetQuantityDesc.
 */
namespace Ellenia.Pawnshop.Services.Model
{
    using System;

    using Ellenia.Core.Services.Model;
    using Ellenia.Pawnshop.Services.Model.Contracts;

    [Serializable]
    public class StoreInputsView
    {
        public int Id { get; set; }

        public int IdContract { get; set; }
        public int IdCustomer { get; set; }

        public int ContractType { get; set; }
        public int ContractSubType { get; set; }

        public string UserSymbol { get; set; }

        public int DocType { get; set; }

        public int IdCompany { get; set; }
        /// <summary>
        /// The source point id may be null, and FromPoint holds its display text.
        /// </summary>
        public int? IdSourcePoint { get; set; }

        public string Description { get; set; }

        public decimal? Quantity { get; set; }
        public int Unit { get; set; }

        public string QuantityDescription
        {
            get { return Thing.GetQuantityDesc(Unit, Quantity); }
        }

        public decimal? Amount { get; set; }
        public decimal? TotalAmount { get; set; }

        public Number ContractNo { get; set; }
        public string ExternalNo { get; set; }
        public DateTime? Date { get; set; }

        /// <summary>
        /// Customer here is plain text and is read without the access check that AlienationView
        /// applies.
        /// </summary>
        public string Customer { get; set; }

        public string FromPoint { get; set; }
    }
}
