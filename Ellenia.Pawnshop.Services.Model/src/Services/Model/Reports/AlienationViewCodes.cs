namespace Ellenia.Pawnshop.Services.Model.Reports
{
	using System.Collections.Generic;

	using Ellenia.Core.Service.Model.Reports;
	using Ellenia.Pawnshop.Services.Model.Events;

	/// <summary>
	/// Pomocnik dla raportu edytora, <see cref="AlienationView"/>
	/// </summary>
	public class AlienationViewCodes : Codes<AlienationView>
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public AlienationViewCodes()
			: base("przew") { }

		/// <summary>
		/// Zwraca listę kodów kojarzonych z raportami edytora, <see cref="AlienationView"/>
		/// </summary>
		///
		/// <param name="item"><see cref="AlienationView"/></param>
		///
		/// <returns>Słownik symboli i wartości obiektu <see cref="AlienationView"/></returns>
		protected override IDictionary<string, object> GetCodes(AlienationView item)
		{
			// The "umowa" field puts date and number on two lines. A missing date gives an empty
			// first line and a null number gives an empty second line, so the line break is always
			// present.
			return new Dictionary<string, object>
			{
				{ "data", item.AlienationDate },
				{ "kwota", item.AlienationValue },
				{ "ilosc", item.QuantityDescription },
				{ "wartosc", item.AlienationTotalValue },
				{ "kategoria", item.CategoryDescription },
				{ "data_umowy", item.ContractDate },
				{ "nr_umowy", item.ContractNo },
				{ "nr_umowy_dl", item.ContractNo?.ToFullString() },
				{ "umowa", (item.ContractDate.HasValue ? item.ContractDate.Value.ToShortDateString() : "") + "\n" + item.ContractNo?.ToString() },
				{ "info_umowy", item.ContractInfo },
				{ "klient", item.Customer },
				{ "adres", item.CustomerAddress },
				{ "klient_adres", item.Customer + "\n" + item.CustomerAddress },
				{ "opis", item.Description },
			};
		}
	}
}
