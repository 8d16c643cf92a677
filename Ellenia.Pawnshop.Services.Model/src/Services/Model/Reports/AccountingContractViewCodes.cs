/*
 * Builds the placeholder table for one AccountingContractView row, passing "roz" to the base Codes
 * constructor. GetCodes copies the view's dates, amounts, fees and sale figures under fixed Polish
 * keys into a new dictionary on each call, and derives only the long contract number text.
 */
namespace Ellenia.Pawnshop.Services.Model.Reports
{
	using System.Collections.Generic;

	using Ellenia.Core.Service.Model.Reports;
	using Ellenia.Pawnshop.Services.Model.Events;

	/// <summary>
	/// Pomocnik dla raportu edytora, <see cref="AccountingContractView"/>
	/// </summary>
	public class AccountingContractViewCodes : Codes<AccountingContractView>
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public AccountingContractViewCodes()
			: base("roz") { }

		/// <summary>
		/// Zwraca listę kodów kojarzonych z raportami edytora, <see cref="AccountingContractView"/>
		/// </summary>
		///
		/// <param name="item"><see cref="AccountingContractView"/></param>
		///
		/// <returns>Słownik symboli i wartości obiektu <see cref="AccountingContractView"/></returns>
		protected override IDictionary<string, object> GetCodes(AccountingContractView item)
		{
			// The collection initializer calls Add for each pair, so a repeated key throws
			// ArgumentException when the method runs. Values are boxed as object, and a nullable
			// property with no value is stored as null. "nr_umowy" keeps the contract number
			// object itself, while "nr_umowy_dl" holds its ToFullString text, or null when
			// ContractNo is null.
			return new Dictionary<string, object>
			{
				{ "data", item.Date },
				{ "nr_umowy", item.ContractNo },
				{ "nr_umowy_dl", item.ContractNo?.ToFullString() },
				{ "termin", item.DueDate },
				{ "klient", item.Customer },
				{ "kwota", item.Amount },
				{ "opl_uzg", item.Costs },
				{ "data_przej", item.AlienationDate },
				{ "data_sprz", item.SaleDate },
				{ "data_spl", item.PaidDate },
				{ "data_zwr", item.RefundDate },
				{ "marza_sprz", item.SaleProfit },
				{ "kwota_sprz", item.SaleAmount },
				{ "towary", item.Things },
				{ "kategorie", item.Categories },
				{ "pozyczka", item.PaidAmount },
				{ "odsetki", item.Interest },
				{ "opl_manip", item.InitialFee },
				{ "opl_dod", item.Charges },
				{ "opl_wind", item.FixedCosts },
				{ "opl_po_term", item.LatePaymentFee },
				{ "opl_razem", item.TotalCosts },
				{ "zwrot", item.Refund },
				{ "zwrot_prow", item.SurplusFee },
				{ "razem", item.TotalPayment },
				{ "marza", item.TotalProfit },
			};
		}
	}
}
