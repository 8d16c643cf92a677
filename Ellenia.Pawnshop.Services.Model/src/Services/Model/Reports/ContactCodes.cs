namespace Ellenia.Pawnshop.Services.Model.Reports
{
	using System.Collections.Generic;

	using Ellenia.Core.Service.Model.Reports;
	using Ellenia.Pawnshop.Services.Model.Events;

	/// <summary>
	/// Pomocnik dla raportu edytora, <see cref="Contact"/>
	/// </summary>
	public class ContactCodes : Codes<Contact>
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public ContactCodes()
			: base("kont") { }

		/// <summary>
		/// Zwraca listę kodów kojarzonych z raportami edytora, <see cref="Contact"/>
		/// </summary>
		///
		/// <param name="item"><see cref="Contact"/></param>
		///
		/// <returns>Słownik symboli i wartości obiektu <see cref="Contact"/></returns>
		protected override IDictionary<string, object> GetCodes(Contact item)
		{
			// This is the smallest set of codes. Note that the description comes from
			// RegDescription, not from a Description property.
			return new Dictionary<string, object>
			{
				{ "data", item.Date },
				{ "opis", item.RegDescription },
				{ "typ", item.TypeDesc },
				{ "uzt", item.UserSymbol },
			};
		}
	}
}
