namespace Ellenia.Pawnshop.Services.Model.Reports
{
	using System.Collections.Generic;

	using Ellenia.Core.Services.Model.Extensions;
	using Ellenia.Core.Service.Model.Reports;
	using Ellenia.Pawnshop.Services.Model.Events;

	/// <summary>
	/// Pomocnik dla raportu edytora, <see cref="Expense"/>
	/// </summary>
	public class ExpenseCodes : Codes<Expense>
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public ExpenseCodes()
			: base("rozch") { }

		/// <summary>
		/// Zwraca listę kodów kojarzonych z raportami edytora, <see cref="Expense"/>
		/// </summary>
		///
		/// <param name="item"><see cref="Expense"/></param>
		///
		/// <returns>Słownik symboli i wartości obiektu <see cref="Expense"/></returns>
		protected override IDictionary<string, object> GetCodes(Expense item)
		{
			// The amount in words comes from Verbalize(true). The document number is given only in
			// its full form, and a missing schema gives null.
			return new Dictionary<string, object>
			{
				{ "data", item.Date },
				{ "opis", item.Description },
				{ "operacja", item.Operation },
				{ "schemat", item.Schema?.Name },
				{ "kwota", item.Amount },
				{ "kwota_slownie", item.Amount.Verbalize(true) },
				{ "nr_dokumentu", item.DocumentNo?.ToFullString() },
				{ "tresc", item.RegDescription },
			};
		}
	}
}
