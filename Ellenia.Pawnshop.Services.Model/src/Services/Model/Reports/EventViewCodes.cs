namespace Ellenia.Pawnshop.Services.Model.Reports
{
	using System.Collections.Generic;

	using Ellenia.Core.Service.Model.Reports;
	using Ellenia.Pawnshop.Services.Model.Events;

	/// <summary>
	/// Pomocnik dla raportu edytora, <see cref="EventView"/>
	/// </summary>
	public class EventViewCodes : Codes<EventView>
	{
		/// <summary>
		/// When true, the balance code takes the balance after the row instead of the row's own
		/// balance.
		/// </summary>
		private readonly bool _summary;

		/// <summary>
		/// Konstruktor
		/// </summary>
		///
		/// <param name="summary">Czy podsumowanie</param>
		public EventViewCodes(bool summary = false)
			: base("ka")
		{
			_summary = summary;
		}

		/// <summary>
		/// Zwraca listę kodów kojarzonych z raportami edytora, <see cref="EventView"/>
		/// </summary>
		///
		/// <param name="item"><see cref="EventView"/></param>
		///
		/// <returns>Słownik symboli i wartości obiektu <see cref="EventView"/></returns>
		protected override IDictionary<string, object> GetCodes(EventView item)
		{
			// Only "saldo" depends on the summary flag. "saldo_p" always shows the previous
			// balance in both modes.
			return new Dictionary<string, object>
			{
				{ "data", item.Date },
				{ "nr_dok", item.DocumentNo },
				{ "nr_dok_dl", item.DocumentNo?.ToFullString() },
				{ "tresc", item.RegDescription },
				{ "tresc2", item.RegDescription2 },
				{ "pozyczki", item.Loans },
				{ "zakupy", item.Purchases },
				{ "uzupelnienia", item.Supplements },
				{ "wydatki", item.Expenses },
				{ "splaty", item.Payments },
				{ "splaty_opl", item.PaymentCosts },
				{ "sprzedaz", item.Sales },
				{ "zwroty", item.Refunds },
				{ "przychod", item.Income },
				{ "rozchod", item.Outcome },
				{ "saldo", _summary ? item.NextBalance : item.Balance },
				{ "saldo_p", item.PrevBalance },
			};
		}
	}
}
