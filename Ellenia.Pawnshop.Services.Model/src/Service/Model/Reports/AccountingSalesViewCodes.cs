/*
 * Maps an AccountingSalesView onto string keys for the Codes<T> base, passing it "roz". A
 * constructor flag decides what the short invoice-number entry holds when an item has no invoice
 * number. The VAT rate is turned into percent text; every other value is read from the item as it
 * stands.
 */
using Ellenia.Pawnshop.Services.Model.Events;
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class AccountingSalesViewCodes : Codes<AccountingSalesView>
    {
        /// <summary>
        /// Set once in the constructor and read on each GetCodes call. It only affects the
        /// "nr_faktury" entry.
        /// </summary>
        private readonly bool _showSummaryWhenInvoiceNumberIsNull;

        /// <summary>
        /// The flag defaults to false, so a plain new AccountingSalesViewCodes() leaves
        /// "nr_faktury" null for items without an invoice number.
        /// </summary>
        public AccountingSalesViewCodes(bool showSummaryWhenInvoiceNumberIsNull = false)
            : base("roz")
        {
            _showSummaryWhenInvoiceNumberIsNull = showSummaryWhenInvoiceNumberIsNull;
        }

        /// <summary>
        /// For "nr_faktury", a null InvoiceNo with the flag on gives the literal "R A Z E M:". With
        /// the flag off it gives null, and otherwise it gives InvoiceNo.ToString(). For "st_vat", a
        /// rate of 23 becomes "23%" because N0 prints no decimals and uses the current culture. A
        /// VatRate without a value gives null.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(AccountingSalesView item) =>
            new Dictionary<string, object>
            {
                { "data",              item.Date },
                { "opis",              item.Description },
                { "nr_faktury",        item.InvoiceNo == null && _showSummaryWhenInvoiceNumberIsNull ? "R A Z E M:" : item.InvoiceNo?.ToString() },
                { "nr_faktury_dl",     item.InvoiceNo?.ToFullString() },
                { "nr_umowy",          item.ContractNo },
                { "nr_umowy_dl",       item.ContractNo?.ToFullString() },
                { "zakup",             item.Alienation },
                { "marza_sprzedaz",    item.ProfitSale },
                { "marza",             item.Profit },
                { "marza_net",         item.ProfitNet },
                { "marza_vat",         item.ProfitVat },
                { "sprzedaz",          item.Sale },
                { "sprzedaz_net",      item.SaleNet },
                { "sprzedaz_vat",      item.SaleVat },
                { "sprzedaz_odwr",     item.SaleReverted },
                { "zakup_net",         item.NetValue },
                { "st_vat",            item.VatRate.HasValue ? $"{item.VatRate:N0}%" : null },
                { "zysk_net",          item.NetProfit }
            };
    }
}
