/*
 * Maps one AccountingSalesView row to template values under the "roz" prefix. A constructor option
 * decides whether a row with no invoice number shows a summary label in place of the number. Every
 * other key copies a view property, except the VAT rate, which is formatted as text.
 */
using System.Collections.Generic;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Core.Gui.Reports;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class AccountingSalesViewCodes : Codes<AccountingSalesView>
    {
        /// <summary>
        /// Set once in the constructor, defaulting to false, and read on every GetCodes call.
        /// </summary>
        private bool _showSummaryWhenInvoiceNumberIsNull;

        public AccountingSalesViewCodes(bool showSummaryWhenInvoiceNumberIsNull = false)
            : base("roz")
        {
            _showSummaryWhenInvoiceNumberIsNull = showSummaryWhenInvoiceNumberIsNull;
        }

        protected override IDictionary<string, object> GetCodes(AccountingSalesView item)
        {
            return new Dictionary<string, object> {
                { "data", item.Date },
                { "opis", item.Description },
                { "nr_faktury", item.InvoiceNo == null && _showSummaryWhenInvoiceNumberIsNull ? "R A Z E M:" : item.InvoiceNo?.ToString() },
                { "nr_faktury_dl", item.InvoiceNo?.ToFullString() },
                { "nr_umowy", item.ContractNo },
                { "nr_umowy_dl", item.ContractNo?.ToFullString() },
                { "zakup", item.Alienation },
                { "marza_sprzedaz", item.ProfitSale },
                { "marza", item.Profit},
                { "marza_net", item.ProfitNet },
                { "marza_vat", item.ProfitVat },
                { "sprzedaz", item.Sale },
                { "sprzedaz_net", item.SaleNet },
                { "sprzedaz_vat", item.SaleVat },
                { "sprzedaz_odwr", item.SaleReverted },
                { "zakup_net", item.NetValue },
                { "st_vat", item.VatRate.HasValue ? $"{item.VatRate:N0}%" : null },
                { "zysk_net", item.NetProfit }
            };
        }
    }
}
