namespace Ellenia.Pawnshop.Services.Model.Reports
{
	using System.Collections.Generic;

	using Ellenia.Core.Service.Model.Reports;
	using Ellenia.Pawnshop.Services.Model.Contracts;

	/// <summary>
	/// Pomocnik dla raportu edytora, <see cref="InternalView"/>
	/// </summary>
	public class InternalViewCodes : Codes<InternalView>
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public InternalViewCodes()
			: base("dok") { }

		/// <summary>
		/// Zwraca listę kodów kojarzonych z raportami edytora, <see cref="InternalView"/>
		/// </summary>
		///
		/// <param name="item"><see cref="InternalView"/></param>
		///
		/// <returns>Słownik symboli i wartości obiektu <see cref="InternalView"/></returns>
		protected override IDictionary<string, object> GetCodes(InternalView item)
		{
			// The document number is taken from ContractNo. Trailing whitespace is trimmed from
			// the items text, and null stays null.
			var codes = new Dictionary<string, object>();
			codes.Add("nr_dok", item.ContractNo);
			codes.Add("nr_dok_dl", item.ContractNo?.ToFullString());
			codes.Add("data", item.Date);
			codes.Add("netto", item.NetValue);
			codes.Add("brutto", item.GrossValue);
			codes.Add("vat", item.VatValue);
			codes.Add("towary", item.Things?.TrimEnd());
			codes.Add("nr_zewn", item.ExternalNo);
			codes.Add("z_punktu", item.FromPoint);

			return codes;
		}
	}
}
