namespace Ellenia.Pawnshop.Services.Model.Reports
{
	using System.Collections.Generic;

	using Ellenia.Core.Service.Model.Reports;
	using Ellenia.Pawnshop.Services.Model.Events;

	/// <summary>
	/// Pomocnik dla raportu edytora, <see cref="SaleVat"/>
	/// </summary>
	public class InvoiceVatCodes : Codes<SaleVat>
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public InvoiceVatCodes()
			: base("fakv") { }

		/// <summary>
		/// Zwraca listę kodów kojarzonych z raportami edytora, <see cref="SaleVat"/>
		/// </summary>
		///
		/// <param name="item"><see cref="SaleVat"/></param>
		///
		/// <returns>Słownik symboli i wartości obiektu <see cref="SaleVat"/></returns>
		protected override IDictionary<string, object> GetCodes(SaleVat item)
		{
			// Each instance is one VAT-rate row. The values are passed through without being
			// recomputed.
			return new Dictionary<string, object>
			{
				{ "netto", item.NetValue },
				{ "vat", item.Vat },
				{ "vat_st", item.VatRateDesc },
				{ "brutto", item.GrossValue },
			};
		}
	}
}
