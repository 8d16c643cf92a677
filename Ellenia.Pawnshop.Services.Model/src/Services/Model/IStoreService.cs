/*
 * Declares, on top of IDataLoaderService, the store calls: lookups of Thing by id, id list,
 * barcode or contract number; changes to one thing's price, auction, mark, block flag or whole
 * record; next numbers and existence checks for invoices, invoices to receipts and store receipts;
 * saves that return an int; and the read-only views and summaries built from filter criteria and
 * sort orders.
 */
using System;
using System.Collections.Generic;

using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Services.Model
{
    /// <summary>
    /// The store: things and their stock, sales documents (sales, corrections, redemptions,
    /// invoices to receipts), stock issues and the store registers.
    /// </summary>
    public interface IStoreService : IDataLoaderService
    {
        Thing GetThing(int idThing, bool setCurentState);

        IList<Thing> GetThings(IList<int> ids);

        /// <summary>
        /// toSale and excludeIds may be left out, and excludeIds then arrives as null rather than
        /// an empty array, so an implementation has to take both.
        /// </summary>
        Thing GetThingByBarcode(string barcode, bool toSale = false, int[] excludeIds = null);

        StoreView GetStoreItemByBarcode(string barcode);

        /// <summary>
        /// Here both toSale and excludeIds are required, unlike GetThingByBarcode, so every caller
        /// states them.
        /// </summary>
        IList<Thing> GetThingsForContract(Number number, bool toSale, int[] excludeIds);

        void SetThingPrice(int idThing, decimal price, bool excludeFromDiscount);

        string SetThingAuction(int idThing, int idAuction, bool set);

        void UpdateThing(Thing item, string userSymbol);

        void MarkThing(int idThing, int mark);

        void BlockThing(int idThing, bool block);

        ThingPicture LoadThingPicture(int idPicture);

        /// <summary>
        /// GetNextInvoiceToReceiptNo and GetNextStoreReceiptNo take the same four arguments, and
        /// numberingType is nullable in all three.
        /// </summary>
        Number GetNextInvoiceNo(DateTime date, NumberingType? numberingType, string prefix, int idCompany);

        Number GetNextInvoiceToReceiptNo(DateTime date, NumberingType? numberingType, string prefix, int idCompany);

        bool ExistInvoice(Number invoiceNo, bool receipt, int idCompany);

        /// <summary>
        /// Unlike ExistInvoice, this check has no receipt flag.
        /// </summary>
        bool ExistInvoiceToReceipt(Number invoiceNo, int idCompany);

        IList<StoreReceiptsToUseView> GetStoreReceiptsToUse(int idCompany, int idStore);

        StoreReceipt GetStoreReceipt(int id);

        int SaveInvoice(Invoice item, IList<Document> documents, Schedule schedule, bool redemption, bool invoiceToReceipt);

        void DeleteInvoiceToReceipt(int invoiceId, string userSymbol);

        Number GetNextStoreReceiptNo(DateTime date, NumberingType? numberingType, string prefix, int idCompany);

        bool ExistStoreReceipt(Number receiptNo, int idCompany);

        int SaveStoreReceipt(StoreReceipt receipt, IList<Document> documents, Schedule schedule);

        IList<InvoiceItemView> GetInvoiceItems(int invoiceId);

        int GetCurrentThingStatus(int id);

        ThingSalesView GetThingSalesView(int idThing);

        StoreView GetStoreSummary(IList<ICriterion> filter);

        StoreHistoryView GetStoreHistorySummary(IList<ICriterion> filter);

        /// <summary>
        /// A summary row fits this list because InventoryView.EstimatedTotalValue has a setter that
        /// replaces the per-row product.
        /// </summary>
        IList<InventoryView> GetInventoryView(DateTime date, IList<ICriterion> filter, IList<Order> sort, bool withSummary);

        /// <summary>
        /// The date is nullable here, unlike in GetInventoryView.
        /// </summary>
        IList<PreciousMetalsView> GetPreciousMetalsView(DateTime? date, IList<ICriterion> filter, IList<Order> sort);

        StoreJpk GetJpkMag(int idCompany, IList<ICriterion> filter, IList<Order> order);

        /// <summary>
        /// Returns List&lt;int&gt;, not the IList that the other list calls return.
        /// </summary>
        List<int> GetContractIdsForThing(ContractType type, string thing);
    }
}
