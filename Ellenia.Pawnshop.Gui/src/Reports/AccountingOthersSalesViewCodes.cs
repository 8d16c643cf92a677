/*
 * Maps one AccountingOtherSalesView row to template values under the "roz" prefix. Invoice and
 * contract numbers are each given as the object and as its full string. Purchase, profit and sale
 * amounts are given with their net and VAT splits.
 */
using Ellenia.Core.Gui.Reports;
using Ellenia.Pawnshop.Services.Model.Events;
using System.Collections.Generic;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class AccountingOthersSalesViewCodes : Codes<AccountingOtherSalesView>
    {
        public AccountingOthersSalesViewCodes() : base("roz")
        {
        }

        protected override IDictionary<string, object> GetCodes(AccountingOtherSalesView item)
        {
            return new Dictionary<string, object> {
                { "data", item.Date },
                { "opis", item.Description },
                { "nr_faktury", item.InvoiceNo },
                { "nr_faktury_dl", item.InvoiceNo?.ToFullString() },
                { "nr_umowy", item.ContractNo },
                { "nr_umowy_dl", item.ContractNo?.ToFullString() },
                { "zakup", item.Alienation },
                { "marza_sprzedaz", item.ProfitSale },
                { "marza", item.Profit },
                { "marza_net", item.ProfitNet },
                { "marza_vat", item.ProfitVat },
                { "sprzedaz", item.Sale },
                { "sprzedaz_net", item.SaleNet },
                { "sprzedaz_vat", item.SaleVat },
                { "sprzedaz_odwr", item.SaleReverted }
            };
        }
    }
}
