/*
 * Builds the placeholder table for one AccountingSalesView row. A constructor flag decides whether
 * a row with no invoice number is labelled as a summary line. Besides the raw values, several keys
 * hold text built by the base Lines helper from a pair of values, such as date with number, or
 * seller name with address. The VAT rate is formatted as a percentage.
 */
namespace Ellenia.Pawnshop.Services.Model.Reports
{
	using System;
	using System.Collections.Generic;

	using Ellenia.Core.Service.Model.Reports;
	using Ellenia.Pawnshop.Services.Model.Events;

	/// <summary>
	/// Pomocnik dla raportu edytora, <see cref="AccountingSalesView"/>
	/// </summary>
	public class AccountingSalesViewCodes : Codes<AccountingSalesView>
	{
		/// <summary>
		/// Set once by the constructor and read only when building "nr_faktury".
		/// </summary>
		private readonly Boolean _showSummaryWhenInvoiceNumberIsNull;

		/// <summary>
		/// Konstruktor
		/// </summary>
		///
		/// <param name="showSummaryWhenInvoiceNumberIsNull">Czy pokazywac wiersz podsumowania sprzedaży gdy <see cref="AccountingSalesView.InvoiceNo"/> jest <value>null</value>?</param>
		public AccountingSalesViewCodes(Boolean showSummaryWhenInvoiceNumberIsNull = false)
			: base("roz")
		{
			// Defaults to false, so by default a row without an invoice number shows no label.
			_showSummaryWhenInvoiceNumberIsNull = showSummaryWhenInvoiceNumberIsNull;
		}

		/// <summary>
		/// Zwraca listę kodów kojarzonych z raportami edytora, <see cref="AccountingSalesView"/>
		/// </summary>
		///
		/// <param name="item"><see cref="AccountingSalesView"/></param>
		///
		/// <returns>Słownik symboli i wartości obiektu <see cref="AccountingSalesView"/></returns>
		protected override IDictionary<string, object> GetCodes(AccountingSalesView item)
		{
			// Filled with explicit Add calls, so adding the same key twice throws
			// ArgumentException.
			var codes = new Dictionary<string, object>();
			codes.Add("data", item.Date);
			codes.Add("opis", item.Description);
			codes.Add("towar", item.ThingDescription);
			// With InvoiceNo null and the flag true, the value is "R A Z E M:". With InvoiceNo
			// null and the flag false, it is null. With a number present, it is the number's
			// ToString whatever the flag says.
			codes.Add("nr_faktury", (item.InvoiceNo == null && _showSummaryWhenInvoiceNumberIsNull) ? "R A Z E M:" : item.InvoiceNo?.ToString());
			codes.Add("nr_faktury_dl", item.InvoiceNo?.ToFullString());
			// The "d" format uses the current culture's short date pattern. A null date produces
			// empty text rather than an exception.
			codes.Add("data_numer", Lines($"{item.Date:d}", item.InvoiceNo?.ToString()));

			codes.Add("data_umowy", item.ContractDate);
			codes.Add("nr_umowy", item.ContractNo);
			codes.Add("nr_umowy_dl", item.ContractNo?.ToFullString());
			codes.Add("data_nr_umowy", Lines($"{item.ContractDate:d}", item.ContractNo?.ToString()));

			codes.Add("sprzedajacy", Lines(item.Customer1, item.Address1));
			codes.Add("kupujacy", Lines(item.Customer2, item.Address2));

			codes.Add("zakup", item.Alienation);
			codes.Add("marza_sprzedaz", item.ProfitSale);
			codes.Add("marza", item.Profit);
			codes.Add("marza_net", item.ProfitNet);
			// The "f" format uses the culture's default decimal count, so a profit of 12.5 becomes
			// "12,50" under Polish culture. The gross value goes on the first line and the net
			// value on the second.
			codes.Add("marza_bru_net", Lines($"{item.Profit:f}", $"{item.ProfitNet:f}"));
			codes.Add("marza_vat", item.ProfitVat);
			codes.Add("sprzedaz", item.Sale);
			codes.Add("sprzedaz_net", item.SaleNet);
			codes.Add("sprzedaz_vat", item.SaleVat);
			codes.Add("sprzedaz_odwr", item.SaleReverted);
			codes.Add("zakup_net", item.NetValue);
			// The N0 format rounds to no decimals and adds group separators, so a rate of 23 gives
			// "23%". With no rate, the value is null rather than a bare "%".
			codes.Add("st_vat", item.VatRate.HasValue ? $"{item.VatRate:N0}%" : null);
			codes.Add("zysk_net", item.NetProfit);
			codes.Add("nr_zewn", item.ExternalNo);
			codes.Add("z_punktu", item.FromPoint);
			codes.Add("nr_paragonu", item.FiscalReceiptNo);
			codes.Add("gtu", item.GTU);
			codes.Add("ot", item.OT);
			// "gtu" and "ot" remain available separately; this key merges them with a comma
			// separator through the base Join helper.
			codes.Add("gtu_ot", Join(", ", item.GTU, item.OT));

			return codes;
		}
	}
}
