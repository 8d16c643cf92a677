/*
 * Maps a StoreHistoryView item to template values for a store history report that follows goods
 * from acquisition to sale. Besides direct fields, it builds multi-line contract and invoice
 * cells, a bracketed fiscal receipt number, and buyer and borrower blocks. Status text, mark
 * description and parameter descriptions are resolved from Thing.Statuses and from the mark and
 * parameter lists given at construction, which are reused for every item.
 */
using System;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Contracts;
using System.Collections.Generic;
using System.Linq;

namespace Ellenia.Pawnshop.Services.Model.Reports
{
    public class StoreHistoryCodes : Codes<StoreHistoryView>
    {
        private readonly IDictionary<int, string> _statuses;
        private readonly IList<ThingMark> _thingMarks;
        private readonly IList<ThingParameter> _thingParameters;

        public StoreHistoryCodes(IList<ThingMark> thingMarks, IList<ThingParameter> thingParameters) : base("mag")
        {
            // Same status lookup as the store view mapper: statuses without an entry map to null.
            this._statuses = Thing.Statuses;
            this._thingMarks = thingMarks;
            this._thingParameters = thingParameters;
        }

        protected override IDictionary<string, object> GetCodes(StoreHistoryView item)
        {
            // The contract cell shows the alienation date when present, else the contract date, as
            // a short date in the current culture, then a line feed and the contract number. With
            // no contract date the cell is null, even if an alienation date exists.
            var umowa = item.ContractDate != null
                            ? ((item.AlienationDate != null ? item.AlienationDate.Value.ToShortDateString() : item.ContractDate.Value.ToShortDateString()) + "\n" +
                               item.ContractNo)
                            : null;
            // The invoice cell is the sale date and the document number on two lines, or null when
            // there is no sale date.
            var faktura = item.SaleDate != null ? (item.SaleDate.Value.ToShortDateString() + "\n" + item.DocumentNo) : null;
            // A blank or whitespace receipt number gives null; otherwise a number R becomes (R).
            var fisk = !string.IsNullOrWhiteSpace(item.FiscalReceiptNo) ? ("(" + item.FiscalReceiptNo + ")") : null;

            // nabywca and pozyczkobiorca are interpolated strings, so they are never null: missing
            // name or address parts become empty text around Environment.NewLine. umowa and
            // faktura use a bare line feed instead. gtu_ot passes GTU and OT to Join with a
            // comma-space separator.
            var dict = new Dictionary<string, object>()
                {
                    { "opis", item.Description },
                    { "opis_dod", item.MoreDescription },
                    { "identyfikator", item.Identifier },
                    { "kategoria", item.CategoryDescription },
                    { "data", item.ContractDate },
                    { "data_przew", item.AlienationDate },
                    { "ilosc", item.QuantityDescription },
                    { "kwota_nab", item.AlienationValue },
                    { "wartosc_nab", item.AlienationTotalValue },
                    { "kwota_sprz", item.SaleValue },
                    { "wartosc_sprz", item.SaleTotalValue},
                    { "kwota_zysk", item.Profit},
                    { "status", this._statuses.ContainsKey(item.Status) ? this._statuses[item.Status] : null },
                    { "nr_umowy", item.ContractNo },
                    { "nr_umowy_dl", item.ContractNo?.ToFullString() },
                    { "nr_faktury", item.DocumentNo },
                    { "nr_faktury_dl", item.DocumentNo?.ToFullString() },
                    { "data_sprz", item.SaleDate },
                    { "nabywca", $"{item.Customer2}{Environment.NewLine}{item.Address2}" },
                    { "pozyczkobiorca", $"{item.Customer1}{Environment.NewLine}{item.Address1}" },
                    { "dod_info", item.ContractInfo },
                    { "umowa", umowa },
                    { "faktura", faktura },
                    { "nr_fisk", fisk },
                    { "gtu", item.GTU },
                    { "ot", item.OT },
                    { "gtu_ot", this.Join(", ", item.GTU, item.OT) },
                    { "kli_barcode_id", item.LoyaltyCard },
                    { "parametry", this.GetParameters(item) },
                    { "dod_oznacz", this.GetThingMark(item) }
                };
            return dict;
        }

        /// <summary>
        /// Same rule as the store view: an IdMark of zero or below gives null, and the mark must
        /// match both the id and the item's store.
        /// </summary>
        private string GetThingMark(StoreHistoryView item)
        {
            if(item.IdMark > 0)
                return this._thingMarks.FirstOrDefault(x => x.Id == item.IdMark && x.IdStore == item.IdStore)?.Description;
            return null;
        }

        /// <summary>
        /// A parameter is included when its id appears wrapped in semicolons within Parameters.
        /// Output follows the supplied list's order, and null descriptions become empty strings.
        /// </summary>
        private string GetParameters(StoreHistoryView item)
        {
            if (string.IsNullOrEmpty(item.Parameters))
            {
                return null;
            }

            return this.Join(", ",
                             this._thingParameters.Where(x => item.Parameters.Contains($";{x.Id};"))
                                 .Select(x => x.Description ?? "").ToArray());
        }
    }
}
