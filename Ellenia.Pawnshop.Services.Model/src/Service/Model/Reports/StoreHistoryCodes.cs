/*
 * Maps a StoreHistoryView row, covering an item's acquisition and sale, to a dictionary for the
 * "mag" Codes base. Besides copying values, it builds two two-line text cells, one for the
 * contract and one for the sale document. It also joins names with addresses on separate lines for
 * the buyer and the borrower. Status codes are described through Thing.Statuses, held from the
 * constructor, with null for unknown codes.
 */
using System;
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class StoreHistoryCodes : Codes<StoreHistoryView>
    {
        private readonly IDictionary<int, string> _statuses;

        public StoreHistoryCodes()
            : base("mag")
        {
            _statuses = Thing.Statuses;
        }

        protected override IDictionary<string, object> GetCodes(StoreHistoryView item)
        {
            // Built only when a contract date exists. The first line is the alienation date if
            // set, otherwise the contract date, as a short date in the current culture; the second
            // line is the contract number, empty when null. With no contract date the cell is null
            // even if an alienation date exists.
            var contractCell = item.ContractDate.HasValue
                ? (item.AlienationDate.HasValue
                      ? item.AlienationDate.Value.ToShortDateString()
                      : item.ContractDate.Value.ToShortDateString()) + "\n" + item.ContractNo?.ToString()
                : null;

            // Same pattern for the sale: sale date, newline, document number; with no sale date
            // the cell is null.
            var saleCell = item.SaleDate.HasValue
                ? item.SaleDate.Value.ToShortDateString() + "\n" + item.DocumentNo?.ToString()
                : null;

            // The buyer and borrower entries always contain a newline, even when name and address
            // are null, because interpolation turns nulls into empty strings.
            return new Dictionary<string, object>
            {
                { "opis", item.Description },
                { "kategoria", item.CategoryDescription },
                { "data", item.ContractDate },
                { "data_przew", item.AlienationDate },
                { "ilosc", item.QuantityDescription },
                { "kwota_nab", item.AlienationValue },
                { "wartosc_nab", item.AlienationTotalValue },
                { "kwota_sprz", item.SaleValue },
                { "wartosc_sprz", item.SaleTotalValue },
                { "kwota_zysk", item.Profit },
                { "status", _statuses.ContainsKey(item.Status) ? _statuses[item.Status] : null },
                { "nr_umowy", item.ContractNo },
                { "nr_umowy_dl", item.ContractNo?.ToFullString() },
                { "nr_faktury", item.DocumentNo },
                { "nr_faktury_dl", item.DocumentNo?.ToFullString() },
                { "data_sprz", item.SaleDate },
                { "nabywca", $"{item.Customer2}{Environment.NewLine}{item.Address2}" },
                { "pozyczkobiorca", $"{item.Customer1}{Environment.NewLine}{item.Address1}" },
                { "dod_info", item.ContractInfo },
                { "umowa", contractCell },
                { "faktura", saleCell }
            };
        }
    }
}
