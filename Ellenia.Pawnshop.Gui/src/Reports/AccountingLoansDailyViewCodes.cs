/*
 * Maps one AccountingLoansDailyView row to template values under the "roz" prefix. Each interest,
 * fee, profit and income amount appears three times: the plain property under a base key, and its
 * Net and Vat counterparts under the same key with "_net" and "_vat" appended.
 */
using Ellenia.Core.Gui.Reports;
using Ellenia.Pawnshop.Services.Model.Events;
using System.Collections.Generic;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class AccountingLoansDailyViewCodes : Codes<AccountingLoansDailyView>
    {
        public AccountingLoansDailyViewCodes() : base("roz")
        {
        }

        protected override IDictionary<string, object> GetCodes(AccountingLoansDailyView item)
        {
            // A new dictionary is built on every call. The default comparer is case-sensitive, so
            // a template must spell each key exactly as written here. Adding a key that is already
            // present makes the initializer throw.
            return new Dictionary<string, object> {
                { "data", item.Date },
                { "opis", item.Description },
                { "odsetki", item.Interest },
                { "odsetki_net", item.InterestNet },
                { "odsetki_vat", item.InterestVat },
                { "opl_manip", item.InitialFee },
                { "opl_manip_net", item.InitialFeeNet },
                { "opl_manip_vat", item.InitialFeeVat },
                { "opl_dod", item.Charges },
                { "opl_dod_net", item.ChargesNet },
                { "opl_dod_vat", item.ChargesVat },
                { "opl_wind", item.FixedCosts },
                { "opl_wind_net", item.FixedCostsNet },
                { "opl_wind_vat", item.FixedCostsVat },
                { "opl_razem", item.TotalCosts },
                { "opl_razem_net", item.TotalCostsNet },
                { "opl_razem_vat", item.TotalCostsVat },
                { "przewlaszczenie", item.Alienation },
                { "sprzedaz", item.Sales },
                { "marza", item.Profit },
                { "marza_net", item.ProfitNet },
                { "marza_vat", item.ProfitVat },
                { "dochod", item.Income },
                { "dochod_net", item.IncomeNet },
                { "dochod_vat", item.IncomeVat }
            };
        }
    }
}
