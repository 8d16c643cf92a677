/*
 * Turns one AccountingOtherSalesView into a dictionary of named report values, passing "roz" to
 * the base Codes constructor. Each property is copied under its own key, and a few keys add
 * derived text forms.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Services.Model.Reports
{
    public class AccountingOthersSalesViewCodes : Codes<AccountingOtherSalesView>
    {
        public AccountingOthersSalesViewCodes() : base("roz")
        {
        }

        protected override IDictionary<string, object> GetCodes(AccountingOtherSalesView item)
        {
            // Dictionary.Add throws on a repeated key, so every key below must stay unique.
            var result = new Dictionary<string, object>();

            result.Add("data", item.Date);
            result.Add("opis", item.Description);
            // The plain key holds the Number itself; the "_dl" key holds its ToFullString text,
            // and the null-conditional gives null instead of throwing when the number is absent.
            result.Add("nr_faktury", item.InvoiceNo);
            result.Add("nr_faktury_dl", item.InvoiceNo?.ToFullString());
            result.Add("data_umowy", item.ContractDate);
            result.Add("nr_umowy", item.ContractNo);
            result.Add("nr_umowy_dl", item.ContractNo?.ToFullString());
            result.Add("nr_paragonu", item.FiscalReceiptNo);
            result.Add("gtu", item.GTU);
            result.Add("ot", item.OT);
            result.Add("gtu_ot", Join(", ", item.GTU, item.OT));
            result.Add("zakup", item.Alienation);
            result.Add("marza_sprzedaz", item.ProfitSale);
            result.Add("marza", item.Profit);
            result.Add("marza_net", item.ProfitNet);
            result.Add("marza_vat", item.ProfitVat);
            result.Add("sprzedaz", item.Sale);
            result.Add("sprzedaz_net", item.SaleNet);
            result.Add("sprzedaz_vat", item.SaleVat);
            result.Add("sprzedaz_odwr", item.SaleReverted);


            return result;
        }
    }
}
