namespace Ellenia.Pawnshop.Services.Model.Reports
{
	using System.Collections.Generic;

	using Ellenia.Core.Service.Model.Reports;
	using Ellenia.Pawnshop.Services.Model.Events;

	/// <summary>
	/// Pomocnik dla raportu edytora, <see cref="Event"/>
	/// </summary>
	public class EventCodes : Codes<Event>
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public EventCodes()
			: base("ope") { }

		/// <summary>
		/// Zwraca listę kodów kojarzonych z raportami edytora, <see cref="Event"/>
		/// </summary>
		///
		/// <param name="item"><see cref="Event"/></param>
		///
		/// <returns>Słownik symboli i wartości obiektu <see cref="Event"/></returns>
		protected override IDictionary<string, object> GetCodes(Event item)
		{
			// The description comes from the event's own ToString, so changing that override
			// changes what this template prints.
			return new Dictionary<string, object>
			{
				{ "data", item.Date },
				{ "opis", item.ToString() },
				{ "operacja", item.Operation },
				{ "prac", item.UserSymbol }
			};
		}
	}
}
