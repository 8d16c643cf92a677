namespace Ellenia.Pawnshop.Services.Model.Reports
{
	using System.Collections.Generic;

	using Ellenia.Core.Service.Model.Reports;
	using Ellenia.Pawnshop.Services.Model.Events;

	/// <summary>
	/// Pomocnik dla raportu edytora, <see cref="ExpanseView"/>
	/// </summary>
	public class ExpanseViewCodes : Codes<ExpanseView>
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public ExpanseViewCodes()
			: base("ka") { }

		/// <summary>
		/// Zwraca listę kodów kojarzonych z raportami edytora, <see cref="ExpanseView"/>
		/// </summary>
		///
		/// <param name="item"><see cref="ExpanseView"/></param>
		///
		/// <returns>Słownik symboli i wartości obiektu <see cref="ExpanseView"/></returns>
		protected override IDictionary<string, object> GetCodes(ExpanseView item)
		{
			// Shares the "ka" prefix with the event codes. The key names are the same, for example
			// "uzupelnienia" and "wydatki", so a template can use either source.
			return new Dictionary<string, object>
			{
				{ "data", item.Date },
				{ "opis", item.Description },
				{ "operacja", item.TypeDesc },
				{ "uzupelnienia", item.Supplements },
				{ "wydatki", item.Expenses },
				{ "nr_dok", item.DocumentNo?.ToFullString() },
			};
		}
	}
}
