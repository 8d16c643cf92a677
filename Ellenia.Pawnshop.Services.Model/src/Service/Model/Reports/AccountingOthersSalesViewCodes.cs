/*
 * Maps an AccountingOtherSalesView onto string keys for the Codes<T> base, passing it "roz". Both
 * the invoice number and the contract number appear as a raw value and as ToFullString text. Sale
 * and profit amounts come with net and VAT parts copied from the item unchanged.
 */
using Ellenia.Pawnshop.Services.Model.Events;
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class AccountingOthersSalesViewCodes : Codes<AccountingOtherSalesView>
    {
        public AccountingOthersSalesViewCodes()
            : base("roz")
        {
        }

        /// <summary>
        /// When InvoiceNo or ContractNo is null, its "_dl" entry is null rather than causing an
        /// exception. The raw entry is null as well.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(AccountingOtherSalesView item) =>
            new Dictionary<string, object>
            {
                { "data",              item.Date },
                { "opis",              item.Description },
                { "nr_faktury",        item.InvoiceNo },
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
                { "sprzedaz_odwr",     item.SaleReverted }
            };
    }
}
