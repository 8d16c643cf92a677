/*
 * Maps a payment view to named values, adding a title, the payment form and the customer's name
 * and address to the gross, net and VAT amounts. Each VAT rate text is built from the item's own
 * rate.
 */
using Ellenia.Core.Gui.Reports;
using Ellenia.Pawnshop.Services.Model.Events;
using System.Collections.Generic;

namespace Ellenia.Pawnshop.Gui.Reports
{
	public class PaymentViewCodes : Codes<PaymentView>
	{
		public PaymentViewCodes()
			: base("spl")
		{
		}

		protected override IDictionary<string, object> GetCodes(PaymentView item)
		{
			// The title is the contract number, a spaced hyphen and the customer name, or just the
			// name when there is no contract number.
			var title = item.ContractNo == null ? item.CustomerName : item.ContractNo.ToString() + " - " + item.CustomerName;

			// VAT rates use the "0" format, so a rate of 23 prints as "23%" and fractional rates
			// round to whole numbers. numer keeps the number object, while numer_dl holds its full
			// string and is null when there is no number.
			return new Dictionary<string, object>
			{
				{ "data", item.Date },
				{ "tresc", title },
				{ "forma_platnosci", item.PaymentFormDesc },
				{ "kli_nazwa", item.CustomerName },
				{ "kli_adres", item.CustomerAddress },
				{ "opl_dod", item.ChargesGross },
				{ "opl_dod_net", item.ChargesNet },
				{ "opl_dod_vat", item.ChargesVat },
				{ "opl_dod_st_vat", item.ChargesVatRate.ToString("0") + "%" },
				{ "manip", item.InitialFeeGross },
				{ "manip_net", item.InitialFeeNet },
				{ "manip_vat", item.InitialFeeVat },
				{ "manip_st_vat", item.InitialFeeVatRate.ToString("0") + "%" },
				{ "odsetki", item.InterestGross },
				{ "odsetki_net", item.InterestNet },
				{ "odsetki_vat", item.InterestVat },
				{ "odsetki_st_vat", item.InterestVatRate.ToString("0") + "%" },
				{ "opl_win", item.FixedCostsGross },
				{ "opl_win_net", item.FixedCostsNet },
				{ "opl_win_vat", item.FixedCostsVat },
				{ "opl_win_st_vat", item.FixedCostsVatRate.ToString("0") + "%" },
				{ "pozyczka", item.Loan },
				{ "numer", item.PaymentNo },
				{ "numer_dl", item.PaymentNo?.ToFullString() },
				{ "razem_opl", item.TotalCosts },
				{ "razem_vat", item.TotalVat },
				{ "razem", item.Total },
			};
		}
	}
}
