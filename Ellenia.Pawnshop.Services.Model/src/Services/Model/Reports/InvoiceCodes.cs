/*
 * Builds the placeholder table for printing one Invoice, passing "fak" to the base constructor.
 * The constructor supplies settings, payment forms and a fallback signature image, all held for
 * every later call. GetCodes combines invoice and customer data with a payment-form description
 * looked up by id. It attaches a signature image through GetSignature only when the signature pad
 * setting is on.
 */
namespace Ellenia.Pawnshop.Services.Model.Reports
{
	using System.Collections.Generic;
	using System.Linq;

	using Ellenia.Core.Services.Model.Extensions;
	using Ellenia.Core.Service.Model.Reports;
	using Ellenia.Pawnshop.Services.Model.Events;
	using Ellenia.Pawnshop.Services.Model.Store;
	using Settings = Ellenia.Pawnshop.Services.Model.Config.Settings;

	/// <summary>
	/// Pomocnik dla raportu edytora, <see cref="Invoice"/>
	/// </summary>
	public class InvoiceCodes : Codes<Invoice>
	{
		/// <summary>
		/// Searched by Id on every GetCodes call. The first matching Description is used, or null
		/// when nothing matches.
		/// </summary>
		private readonly IList<PaymentForm> _paymentForms;
		/// <summary>
		/// Only its SignaturePad flag is read here, inside GetSignature.
		/// </summary>
		private readonly Settings _settings;
		/// <summary>
		/// Image bytes used when the signature pad is on but the customer has no signature of its
		/// own.
		/// </summary>
		private readonly byte[] _signature;

		/// <summary>
		/// Konstruktor
		/// </summary>
		public InvoiceCodes(Settings settings, IList<PaymentForm> paymentForms, byte[] signature)
			: base("fak")
		{
			// All three arguments are stored as given, with no copying or null checks.
			_settings = settings;
			_paymentForms = paymentForms;
			_signature = signature;
		}

		/// <summary>
		/// Zwraca listę kodów kojarzonych z raportami edytora, <see cref="Invoice"/>
		/// </summary>
		///
		/// <param name="item"><see cref="Invoice"/></param>
		///
		/// <returns>Słownik symboli i wartości obiektu <see cref="Invoice"/></returns>
		protected override IDictionary<string, object> GetCodes(Invoice item)
		{
			// "data_wyst" takes DateTime.Today at the time of the call, not a date from the
			// invoice. "netto" is computed as Total minus TotalVat, so 123.00 and 23.00 give
			// 100.00. With no customer, the name falls back to a retail-sale label and the NIP and
			// address to empty text. "nr_umowy" lists distinct, non-null contract numbers from the
			// sales, joined by ", ", so two sales under one contract show it once.
			return new Dictionary<string, object>
			{
				{ "numer", item.InvoiceNo?.ToFullString() },
				{ "data_sprz", item.Date },
				{ "data_wyst", System.DateTime.Today },
				{ "data_wyd", item.Date },
				{ "termin_zap", item.PaymentDate },
				{ "sposob_zap", item.PaymentFormDesc },
				{ "sposob_zap_op", _paymentForms.Where(x => x.Id == item.PaymentFormId).Select(x => x.Description).FirstOrDefault() },
				{ "opis", item.Description },
				{ "brutto", item.Total },
				{ "netto", item.Total - item.TotalVat },
				{ "vat", item.TotalVat },
				{ "vat_st", "?" },
				{ "slownie", item.Total.Verbalize(true) },
				{ "kli_nazwa", item.Customer?.Name ?? "(sprzedaż detaliczna)" },
				{ "kli_nip", item.Customer?.Nip ?? "" },
				{ "kli_nip_pesel", item.Customer?.NipOrPesel },
				{ "kli_adres", item.Customer?.Address.ToString() ?? "" },
				{ "kli_adres_dl", item.Customer?.Address.AddressWithPostCode ?? "" },
				{ "kli_adres_dl2", item.Customer?.Address.AddressWithPostCode2Lines ?? "" },
				{ "kli_podpis", GetSignature(item.Customer) },
				{ "typ", item.Settled ? "Należność" : "Do zapłaty" },
				{ "numer_f", item.RelatedInvoiceNo?.ToFullString() },
				{ "data_f", item.RelatedDate },
				{ "nr_umowy", string.Join(", ", item.Sales.Where(x=>x.ContractNo!=null).Select(x => x.ContractNo + "").Distinct()) },
				{ "dostawa", item.DeliveryDesc },
				{ "mpp", item.SplitPayment? "Mechanizm podzielonej płatności" : null },
				{ "nr_paragonu", item.FiscalReceiptNo },
				{ "gtu", item.GTU },
				{ "ot", item.OT },
			};
		}

		/// <summary>
		/// Picks the signature image to print for the given customer, which may be null.
		/// </summary>
		private byte[] GetSignature(Ellenia.Core.Services.Model.Customers.Customer customer)
		{
			// The conditional operator binds more loosely than ??, so this reads SignaturePad ?
			// (customer?.Signature ?? _signature) : null. With the pad on and no customer, the
			// result is _signature. With the pad off, it is null even if the customer has a
			// signature.
			return _settings.SignaturePad ? customer?.Signature ?? _signature : null;
		}
	}
}
