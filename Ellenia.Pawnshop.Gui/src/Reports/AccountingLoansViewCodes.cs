/*
 * Maps one AccountingLoansView row to template values under the "roz" prefix. It carries the same
 * interest, fee, profit and income keys as the daily loans mapper, including the "_net" and "_vat"
 * variants. It also adds a description, a document number and the "pozyczka" amount taken from
 * Loans.
 */
using System.Collections.Generic;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Core.Gui.Reports;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class AccountingLoansViewCodes : Codes<AccountingLoansView>
    {
        public AccountingLoansViewCodes()
            : base("roz")
        {
        }

        protected override IDictionary<string, object> GetCodes(AccountingLoansView item)
        {
            return new Dictionary<string, object> {
                { "opis", item.Description },
                { "data", item.Date },
                { "nr_dokumentu", item.DocumentNo },
                { "nr_dokumentu_dl", item.DocumentNo?.ToFullString() },
                { "pozyczka", item.Loans },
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
