/*
 * Maps an AccountingLoansDailyView onto string keys through the GetCodes override of Codes<T>,
 * with "roz" passed to the base constructor. Each amount is copied as it stands and nothing is
 * computed here. Charges, profit and income each come as a total, a net and a VAT entry, and the
 * keys follow that pattern with "_net" and "_vat" suffixes. A new dictionary is built on every
 * call, so the class keeps no state.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class AccountingLoansDailyViewCodes : Codes<AccountingLoansDailyView>
    {
        public AccountingLoansDailyViewCodes()
            : base("roz")
        {
        }

        /// <summary>
        /// Keys are compared with the default case-sensitive comparer. Adding an entry whose key
        /// repeats an existing one makes the Add behind the initializer throw ArgumentException on
        /// every call.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(AccountingLoansDailyView item) =>
            new Dictionary<string, object>
            {
                { "data",                   item.Date },
                { "opis",                   item.Description },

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
                { "dochod_vat",             item.IncomeVat },
            };
    }
}
