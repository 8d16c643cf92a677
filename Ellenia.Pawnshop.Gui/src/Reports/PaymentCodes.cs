/*
 * Maps one payment to named values. Each cost part appears as gross, net and VAT amounts, and the
 * VAT rate texts come from global settings rather than from the payment.
 */
using Ellenia.Core.Gui;
using Ellenia.Core.Gui.Reports;
using Ellenia.Pawnshop.Gui.Model;
using Ellenia.Pawnshop.Services.Model.Events;
using System.Collections.Generic;

namespace Ellenia.Pawnshop.Gui.Reports
{
	public class PaymentCodes : Codes<Payment>
	{
		public PaymentCodes()
			: base("wpl")
		{
		}

		protected override IDictionary<string, object> GetCodes(Payment item)
		{
			// numer is null when the payment has no number. razem_slownie comes from
			// Verbalize(true) on TotalGross, the same amount razem shows. The three pozostalo keys
			// carry AfterPayment, AfterPaymentLoan and AfterPaymentCosts.
			return new Dictionary<string, object>
			{
				{ "data", item.Date },
				{ "opis", item.Description },
				{ "opl_dod", item.ChargesGross },
				{ "opl_dod_net", item.ChargesNet },
				{ "opl_dod_vat", item.ChargesVat },
				{ "opl_dod_st_vat", Global.Settings.VatChargesDesc },
				{ "manip", item.InitialFeeGross },
				{ "manip_net", item.InitialFeeNet },
				{ "manip_vat", item.InitialFeeVat },
				{ "manip_st_vat", Global.Settings.VatInitialFeeDesc },
				{ "odsetki", item.InterestGross },
				{ "odsetki_net", item.InterestNet },
				{ "odsetki_vat", item.InterestVat },
				{ "odsetki_st_vat", Global.Settings.VatInterestDesc },
				{ "opl_win", item.FixedCostsGross },
				{ "opl_win_net", item.FixedCostsNet },
				{ "opl_win_vat", item.FixedCostsVat },
				{ "opl_win_st_vat", Global.Settings.VatFixedCostsDesc },
				{ "oplaty_razem", item.TotalCosts },
				{ "oplaty_razem_net", item.TotalCostsNet },
				{ "oplaty_razem_vat", item.TotalCostsVat },
				{ "pozyczka", item.Loan },
				{ "numer", item.PaymentNo?.ToFullString() },
				{ "razem_net", item.TotalNet },
				{ "razem_vat", item.TotalVat },
				{ "razem", item.TotalGross },
				{ "razem_slownie", item.TotalGross.Verbalize(true) },
				{ "pozostalo", item.AfterPayment },
				{ "pozostalo_poz", item.AfterPaymentLoan },
				{ "pozostalo_opl", item.AfterPaymentCosts },
			};
		}
	}
}
