namespace Ellenia.Pawnshop.Services.Model.Reports
{
	using System.Collections.Generic;

	using Ellenia.Core.Service.Model.Reports;
	using Ellenia.Pawnshop.Services.Model.Events;

	/// <summary>
	/// Pomocnik dla raportu edytora, <see cref="InventoryView"/>
	/// </summary>
	public class InventoryCodes : Codes<InventoryView>
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public InventoryCodes()
			: base("mag") { }

		/// <summary>
		/// Zwraca listę kodów kojarzonych z raportami edytora, <see cref="InventoryView"/>
		/// </summary>
		///
		/// <param name="item"><see cref="InventoryView"/></param>
		///
		/// <returns>Słownik symboli i wartości obiektu <see cref="InventoryView"/></returns>
		protected override IDictionary<string, object> GetCodes(InventoryView item)
		{
			// The "data" code carries the receipt date (InDate), not the alienation date, which
			// has its own code.
			return new Dictionary<string, object>
			{
				{ "opis", item.Description },
				{ "kategoria", item.CategoryDescription },
				{ "typ", item.TypeDesc },
				{ "data", item.InDate },
				{ "data_przew", item.AlienationDate },
				{ "nr_umowy", item.ContractNo },
				{ "nr_umowy_dl", item.ContractNo?.ToFullString() },
				{ "kwota", item.EstimatedValue },
				{ "wartosc", item.EstimatedTotalValue },
				{ "ilosc", item.QuantityDescription },
				{ "klient", item.Customer },
				{ "adres", item.Address },
			};
		}
	}
}
