/*
 * Builds the placeholder table for one AccountingLoansDailyView row, using the "roz" prefix like
 * the contract view. Most cost, margin and income figures appear as a gross key plus matching
 * "_net" and "_vat" keys. GetCodes copies them into a new dictionary on each call without
 * computing anything itself.
 */
namespace Ellenia.Pawnshop.Services.Model.Reports
{
	using System.Collections.Generic;

	using Ellenia.Core.Service.Model.Reports;
	using Ellenia.Pawnshop.Services.Model.Contracts;
	using Ellenia.Pawnshop.Services.Model.Events;

	/// <summary>
	/// Pomocnik dla raportu edytora, <see cref="AccountingLoansDailyView"/>
	/// </summary>
	public class AccountingLoansDailyViewCodes : Codes<AccountingLoansDailyView>
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public AccountingLoansDailyViewCodes()
			: base("roz") { }

		/// <summary>
		/// Zwraca listę kodów kojarzonych z raportami edytora, <see cref="AccountingLoansDailyView"/>
		/// </summary>
		/// <param name="item">  <see cref="AccountingLoansDailyView"/></param>
		///
		/// <returns>Słownik symboli i wartości obiektu <see cref="AccountingLoansDailyView"/></returns>
		protected override IDictionary<string, object> GetCodes(AccountingLoansDailyView item)
		{
			// The keys form families: for example "opl_manip" holds InitialFee, "opl_manip_net"
			// holds InitialFeeNet and "opl_manip_vat" holds InitialFeeVat. A new component
			// therefore needs three entries. The keys must stay distinct, because the
			// initializer's Add throws on a duplicate key. "nadw", "nadw_prow" and "nadw_zwrot"
			// are single values with no net/VAT split.
			return new Dictionary<string, object>
			{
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
				{ "opl_po_term", item.LatePayment },
				{ "opl_po_term_net", item.LatePaymentFeeNet },
				{ "opl_po_term_vat", item.LatePaymentFeeVat },
				{ "opl_razem", item.TotalCosts },
				{ "opl_razem_net", item.TotalCostsNet },
				{ "opl_razem_vat", item.TotalCostsVat },
				{ "przewlaszczenie", item.Alienation },
				{ "sprzedaz", item.Sales },
				{ "marza", item.Profit },
				{ "marza_net", item.ProfitNet },
				{ "marza_vat", item.ProfitVat },
				{ "nadw", item.Surplus },
				{ "nadw_prow", item.SurplusFee },
				{ "nadw_zwrot", item.Refund },
				{ "dochod", item.Income },
				{ "dochod_net", item.IncomeNet },
				{ "dochod_vat", item.IncomeVat },
			};
		}
	}
}
