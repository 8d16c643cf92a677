/*
 * Builds the placeholder table for one InvoiceView row. One constructor takes a caller-chosen key
 * prefix, and the other defaults to "fa". GetCodes copies sale, margin and correction data under
 * fixed keys into a new dictionary on each call. It derives label text for rows without an invoice
 * number and a buyer block that includes the NIP only when one is present.
 */
namespace Ellenia.Pawnshop.Services.Model.Reports
{
	using System.Collections.Generic;

	using Ellenia.Core.Service.Model.Reports;
	using Ellenia.Pawnshop.Services.Model.Events;

	/// <summary>
	/// Pomocnik dla raportu edytora, <see cref="InvoiceView"/>
	/// </summary>
	public class InvoiceViewCodes : Codes<InvoiceView>
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public InvoiceViewCodes(string prefix)
			: base(prefix) { }

		/// <summary>
		/// Konstruktor
		/// </summary>
		public InvoiceViewCodes()
			: base("fa") { }

		/// <summary>
		/// Zwraca listę kodów kojarzonych z raportami edytora, <see cref="InvoiceView"/>
		/// </summary>
		///
		/// <param name="item"><see cref="InvoiceView"/></param>
		///
		/// <returns>Słownik symboli i wartości obiektu <see cref="InvoiceView"/></returns>
		protected override IDictionary<string, object> GetCodes(InvoiceView item)
		{
			// Filled with explicit Add calls, so a repeated key throws ArgumentException.
			var codes = new Dictionary<string, object>();
			codes.Add("data", item.Date);
			codes.Add("tresc", item.Description);
			// "numer" keeps the number object itself, while "numer_dl" holds its ToFullString
			// text, or null when InvoiceNo is null.
			codes.Add("numer", item.InvoiceNo);
			codes.Add("numer_dl", item.InvoiceNo?.ToFullString());
			// Unlike "numer_dl", a missing number here yields the label "Ł Ą C Z N I E:" instead
			// of null, so the same template can print it on a row without a number.
			codes.Add("numer2", item.InvoiceNo != null ? item.InvoiceNo.ToFullString() : "Ł Ą C Z N I E:");
			codes.Add("nabywca_nazwa", item.Name);
			codes.Add("nabywca_nip", item.Nip);
			// With Nip null, empty or only whitespace, the value is just the name. Otherwise the
			// name and "NIP: " plus the number are joined by Environment.NewLine, which is "\r\n"
			// on Windows.
			codes.Add("nabywca", string.IsNullOrWhiteSpace(item.Nip) ? item.Name : Join(System.Environment.NewLine, item.Name, "NIP: " + item.Nip));
			codes.Add("forma_platnosci", item.PaymentFormDesc);
			codes.Add("nr_paragonu", item.FiscalReceiptNo);
			// The "_koryg" keys and "powod_korekty" carry the corrected parent document's number,
			// date, fiscal receipt and reason, taken as they are from the view.
			codes.Add("nr_dok_koryg", item.ParentInvoiceNo);
			codes.Add("data_dok_koryg", item.ParentDate);
			codes.Add("nr_paragonu_koryg", item.ParentFiscalReceiptNo);
			codes.Add("powod_korekty", item.CorrectionReason);
			codes.Add("zysk_strata", item.ProfitLoss);
			codes.Add("zakup", item.Purchase);
			codes.Add("gtu", item.GTU);
			codes.Add("ot", item.OT);
			// The separate "gtu" and "ot" values are also offered merged with a comma separator by
			// the base Join helper.
			codes.Add("gtu_ot", Join(", ", item.GTU, item.OT));
			codes.Add("marza", item.Profit);
			codes.Add("sprzedaz", item.Sale);
			codes.Add("typ", item.TypeDesc);
			codes.Add("vat", item.Vat);
			codes.Add("marza_sprz", item.ProfitSale);
			codes.Add("marza_bru", item.ProfitGross);
			codes.Add("marza_net", item.ProfitNet);
			codes.Add("marza_vat", item.ProfitVat);
			codes.Add("sprzedaz_bru", item.SaleGross);
			codes.Add("sprzedaz_net", item.SaleNet);
			codes.Add("sprzedaz_vat", item.SaleVat);
			codes.Add("sprzedaz_odwr", item.SaleReverted);

			// A new dictionary is returned on each call, so callers do not share entries between
			// rows.
			return codes;
		}
	}
}
