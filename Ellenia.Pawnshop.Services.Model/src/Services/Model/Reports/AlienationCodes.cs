namespace Ellenia.Pawnshop.Services.Model.Reports
{
	using System.Collections.Generic;
	using System.Linq;

	using Ellenia.Core.Service.Model.Reports;
	using Ellenia.Pawnshop.Services.Model.Events;

	/// <summary>
	/// Pomocnik dla raportu edytora, <see cref="Alienation"/>
	/// </summary>
	public class AlienationCodes : Codes<Alienation>
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public AlienationCodes()
			: base("przew") { }

		/// <summary>
		/// Zwraca listę kodów kojarzonych z raportami edytora, <see cref="Alienation"/>
		/// </summary>
		///
		/// <param name="item"><see cref="Alienation"/></param>
		///
		/// <returns>Słownik symboli i wartości obiektu <see cref="Alienation"/></returns>
		protected override IDictionary<string, object> GetCodes(Alienation item)
		{
			// The total is summed over the items' alienation values. Sum throws if Things is null;
			// an empty list gives zero.
			return new Dictionary<string, object>
			{
				{ "data", item.Date },
				{ "kwota_poz", item.FinalPayment },
				{ "kwota", item.Things.Sum(x => x.AlienationTotalValue) },
				{ "opis", item.Description },
				{ "uwagi", item.Remarks },
			};
		}
	}
}
