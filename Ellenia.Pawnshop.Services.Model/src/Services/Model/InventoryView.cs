using System;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Services.Model
{
    /// <summary>
    /// Movement of a thing into and out of the store (read-only view), summed up for the
    /// inventory on a day.
    /// </summary>
    [Serializable]
    public class InventoryView
    {
        private decimal? _estimatedTotalValue;

        public int IdThing { get; set; }
        public int IdContract { get; set; }
        public int IdCompany { get; set; }
        public int IdStore { get; set; }
        public Number ContractNo { get; set; }
        public int ContractType { get; set; }
        public int LoanType { get; set; }
        public int PurchaseType { get; set; }
        public string Customer { get; set; }
        public string Address { get; set; }
        public string Description { get; set; }
        public int Category { get; set; }
        public int? CategoryParent { get; set; }
        public string CategoryDescription { get; set; }
        public int Type { get; set; }
        public int Unit { get; set; }
        public int Status { get; set; }
        public int Mark { get; set; }
        public int? IdMark { get; set; }
        public string Parameters { get; set; }
        public string Barcode { get; set; }
        public string UserSymbol { get; set; }
        public DateTime? InDate { get; set; }
        public DateTime? OutDate { get; set; }
        public int? IdOutEvent { get; set; }
        public decimal? InQuantity { get; set; }
        public decimal? OutQuantity { get; set; }
        public DateTime? AlienationDate { get; set; }
        public decimal? EstimatedValue { get; set; }
        public decimal? AlienationValue { get; set; }

        /// <summary>Quantity still in the store.</summary>
        public decimal? Quantity => InQuantity - (OutQuantity ?? 0);
        public string QuantityDescription => Thing.GetQuantityDesc(Unit, Quantity);
        public string TypeDesc => Thing.GetTypeDesc(Type);
        public decimal? AlienationTotalValue => Quantity * AlienationValue;

        /// <summary>
        /// Value of the quantity in the store; a summary row sets the sum of its rows.
        /// </summary>
        public decimal EstimatedTotalValue
        {
            get => _estimatedTotalValue ?? (Quantity * EstimatedValue ?? 0);
            set => _estimatedTotalValue = value;
        }
    }
}
