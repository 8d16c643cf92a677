/*
 * Maps an AccountingLoansView onto string keys by overriding GetCodes, passing "roz" to the
 * Codes<T> base. The set of charge, profit and income entries matches the daily loans view: total,
 * net and VAT per item. Two additions are a document number and a "pozyczka" entry read from
 * Loans. No arithmetic happens here; every value is read straight from the item, and each call
 * returns a new dictionary.
 */
using Ellenia.Pawnshop.Services.Model.Events;
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class AccountingLoansViewCodes : Codes<AccountingLoansView>
    {
        public AccountingLoansViewCodes()
            : base("roz")
        {
        }

        /// <summary>
        /// DocumentNo is given twice, raw and as ToFullString text. The null-conditional call
        /// yields null instead of throwing when DocumentNo is null. Keys must stay unique, or the
        /// initializer's Add throws ArgumentException.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(AccountingLoansView item) =>
            new Dictionary<string, object>
            {
                { "opis",                   item.Description },
                { "data",                   item.Date },
                { "nr_dokumentu",           item.DocumentNo },
                { "nr_dokumentu_dl",        item.DocumentNo?.ToFullString() },

                { "pozyczka",               item.Loans },
                { "odsetki",                item.Interest },
                { "odsetki_net",            item.InterestNet },
                { "odsetki_vat",            item.InterestVat },
                { "opl_manip",              item.InitialFee },
                { "opl_manip_net",          item.InitialFeeNet },
                { "opl_manip_vat",          item.InitialFeeVat },
                { "opl_dod",                item.Charges },
                { "opl_dod_net",            item.ChargesNet },
                { "opl_dod_vat",            item.ChargesVat },
                { "opl_wind",               item.FixedCosts },
                { "opl_wind_net",           item.FixedCostsNet },
                { "opl_wind_vat",           item.FixedCostsVat },
                { "opl_razem",              item.TotalCosts },
                { "opl_razem_net",          item.TotalCostsNet },
                { "opl_razem_vat",          item.TotalCostsVat },
                { "przewlaszczenie",        item.Alienation },
                { "sprzedaz",               item.Sales },
                { "marza",                  item.Profit },
                { "marza_net",              item.ProfitNet },
                { "marza_vat",              item.ProfitVat },
                { "dochod",                 item.Income },
                { "dochod_net",             item.IncomeNet },
                { "dochod_vat",             item.IncomeVat }
            };
    }
}
