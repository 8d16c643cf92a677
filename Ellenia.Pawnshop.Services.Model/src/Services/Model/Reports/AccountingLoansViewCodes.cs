/*
 * Turns one AccountingLoansView row into named values. The constructor hands the prefix "roz" to
 * the Codes base, and the GetCodes override returns a new dictionary that pairs each fixed key
 * with one property of the item.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Services.Model.Reports
{
    public class AccountingLoansViewCodes : Codes<AccountingLoansView>
    {
        public AccountingLoansViewCodes()
            : base("roz")
        {
        }

        /// <summary>
        /// Builds a new dictionary on every call, so one row's result shares nothing with
        /// another's. Values are boxed as object, so decimals, dates and numbers keep their runtime
        /// types.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(AccountingLoansView item)
        {
            // The collection initializer calls Add for each pair, so a repeated key would throw
            // ArgumentException when this method runs; every key must stay unique.
            return new Dictionary<string, object>()
            {
                {"opis", item.Description},
                {"data", item.Date},
                {"nr_dokumentu", item.DocumentNo},
                {"nr_dokumentu_dl", item.DocumentNo?.ToFullString()},
                {"pozyczka", item.Loans},
                {"odsetki", item.Interest},
                {"odsetki_net", item.InterestNet},
                {"odsetki_vat", item.InterestVat},
                {"opl_manip", item.InitialFee},
                {"opl_manip_net", item.InitialFeeNet},
                {"opl_manip_vat", item.InitialFeeVat},
                {"opl_dod", item.Charges},
                {"opl_dod_net", item.ChargesNet},
                {"opl_dod_vat", item.ChargesVat},
                {"opl_wind", item.FixedCosts},
                {"opl_wind_net", item.FixedCostsNet},
                {"opl_wind_vat", item.FixedCostsVat},
                {"opl_po_term", item.LatePayment},
                {"opl_po_term_net", item.LatePaymentFeeNet},
                {"opl_po_term_vat", item.LatePaymentFeeVat},
                {"opl_razem", item.TotalCosts},
                {"opl_razem_net", item.TotalCostsNet},
                {"opl_razem_vat", item.TotalCostsVat},
                {"przewlaszczenie", item.Alienation},
                {"sprzedaz", item.Sales},
                {"marza", item.Profit},
                {"marza_net", item.ProfitNet},
                {"marza_vat", item.ProfitVat},
                {"nadw", item.Surplus},
                {"nadw_prow", item.SurplusFee},
                {"nadw_zwrot", item.Refund},
                {"dochod", item.Income},
                {"dochod_net", item.IncomeNet},
                {"dochod_vat", item.IncomeVat},
            };
        }
    }
}
