/*
 * Holds one row of a thing's history as plain settable properties, with nullable ids, dates and
 * values for the steps a thing has not reached. The only computed member is QuantityDescription,
 * which formats Quantity with the unit name through Thing.GetQuantityDesc.
 */
using System;
using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Services.Model
{
    /// <summary>
    /// What became of a stored thing: its contract, takeover and sale or issue (read-only view).
    /// </summary>
    [Serializable]
    public class StoreHistoryView
    {
        public int Id { get; set; }
        public int IdCompany { get; set; }
        public int IdStore { get; set; }
        public int IdThing { get; set; }
        public int IdContract { get; set; }
        /// <summary>
        /// IdInvoice and IdReceipt are both nullable, so a row may carry either one or neither.
        /// </summary>
        public int? IdInvoice { get; set; }
        public int? IdReceipt { get; set; }
        public Number ContractNo { get; set; }
        public DateTime? ContractDate { get; set; }
        public string ContractInfo { get; set; }
        public Number DocumentNo { get; set; }
        public Number RelatedInvoiceNo { get; set; }
        public bool IsCorrection { get; set; }
        public string Description { get; set; }
        public string MoreDescription { get; set; }
        public string Identifier { get; set; }
        public int Category { get; set; }
        public int? CategoryParent { get; set; }
        public string CategoryDescription { get; set; }
        public int? Trial { get; set; }
        public int Unit { get; set; }
        public decimal? Quantity { get; set; }
        public string Parameters { get; set; }
        public int? IdMark { get; set; }
        public int Status { get; set; }
        public DateTime? AlienationDate { get; set; }
        public decimal? AlienationValue { get; set; }
        /// <summary>
        /// Stored as given, not worked out from Quantity and AlienationValue as in InventoryView,
        /// so nothing here keeps the three in step.
        /// </summary>
        public decimal? AlienationTotalValue { get; set; }
        public DateTime? SaleDate { get; set; }
        public decimal? SaleValue { get; set; }
        public decimal? SaleTotalValue { get; set; }
        /// <summary>
        /// Profit is also a stored value; nothing here derives it from the sale and takeover
        /// values.
        /// </summary>
        public decimal? Profit { get; set; }
        public string Customer1 { get; set; }
        public string Address1 { get; set; }
        public string Customer2 { get; set; }
        public string Address2 { get; set; }
        public string LoyaltyCard { get; set; }
        public string FiscalReceiptNo { get; set; }
        public string GTU { get; set; }
        public string OT { get; set; }
        public string Barcode { get; set; }
        public int? IdSchema { get; set; }
        public int? SaleType { get; set; }
        public int ContractType { get; set; }
        public int ContractSubType { get; set; }
        public int? PaymentForm { get; set; }
        public int? Delivery { get; set; }

        /// <summary>
        /// Null when Quantity is null. A unit missing from Thing.Units leaves only the number,
        /// since the trailing space is trimmed: Quantity 3 with an unknown unit gives "3", not "3
        /// ".
        /// </summary>
        public string QuantityDescription => Contracts.Thing.GetQuantityDesc(Unit, Quantity);
    }
}
