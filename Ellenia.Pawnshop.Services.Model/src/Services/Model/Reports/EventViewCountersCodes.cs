namespace Ellenia.Pawnshop.Services.Model.Reports
{
	using System.Collections.Generic;

	using Ellenia.Core.Service.Model.Reports;
	using Ellenia.Pawnshop.Services.Model.Events;

	/// <summary>
	/// Pomocnik dla raportu edytora, <see cref="EventViewCounters"/>
	/// </summary>
	public class EventViewCountersCodes : Codes<EventViewCounters>
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public EventViewCountersCodes()
			: base("ka") { }

		/// <summary>
		/// Zwraca listę kodów kojarzonych z raportami edytora, <see cref="EventViewCounters"/>
		/// </summary>
		///
		/// <param name="item"><see cref="EventViewCounters"/></param>
		///
		/// <returns>Słownik symboli i wartości obiektu <see cref="EventViewCounters"/></returns>
		protected override IDictionary<string, object> GetCodes(EventViewCounters item)
		{
			// All codes end in "_il" so that these counts do not clash with the amount codes of
			// EventViewCodes, which use the same "ka" prefix.
			return new Dictionary<string, object>
			{
				{ "pozyczki_il", item.Loans },
				{ "zakupy_il", item.Purchases },
				{ "sprzedaz_il", item.Sales },
				{ "uzupelnienia_il", item.Supplements },
				{ "splaty_il", item.Payments },
				{ "wydatki_il", item.Expenses },
				{ "zwroty_il", item.Refunds },
			};
		}
	}
}
