namespace Ellenia.Pawnshop.Services.Model.Reports
{
	using System.Collections.Generic;

	using Ellenia.Core.Service.Model.Reports;
	using Ellenia.Pawnshop.Services.Model.Events;

	/// <summary>
	/// Pomocnik dla raportu edytora, <see cref="Sale"/>
	/// </summary>
	public class InvoiceItemCodes : Codes<Sale>
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public InvoiceItemCodes()
			: base("fakp") { }

		/// <summary>
		/// Zwraca listę kodów kojarzonych z raportami edytora, <see cref="Sale"/>
		/// </summary>
		///
		/// <param name="item"><see cref="Sale"/></param>
		///
		/// <returns>Słownik symboli i wartości obiektu <see cref="Sale"/></returns>
		protected override IDictionary<string, object> GetCodes(Sale item)
		{
			// When the item is missing, its text fields fall back to empty strings, so the
			// template never receives null for them.
			return new Dictionary<string, object>
			{
				{ "towar", item.Thing?.Description ?? "" },
				{ "opis_dod", item.Thing?.MoreDescription ?? "" },
				{ "identyfikator", item.Thing?.Identifier ?? "" },
				{ "ile", item.QuantityDesc },
				{ "cena", item.Amount },
				{ "netto", item.NetValue },
				{ "zysk", item.Profit },
				{ "vat", item.Vat },
				{ "vat_st", item.VatRateDesc },
				{ "brutto", item.GrossValue },
				{ "nr_umowy", item.ContractNo },
			};
		}
	}
}
