/*
 * Turns one loan history record into a dictionary of named values for printed loan documents. The
 * values cover the loan terms, its computed cost state and up to two customers. GetCodes reads the
 * loan and its state directly, formats rates and fee units as text, and uses CalculateRrso for the
 * cost rate and DocType and DocNumber for the customer identity fields. Several values depend on
 * global settings: overdue days, withdrawal days, the cost-rate method, barcode printing and the
 * signature pad.
 */
using Ellenia.Core.Gui;
using Ellenia.Core.Gui.Barcode;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Services;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Pawnshop.Gui.Model;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ellenia.Pawnshop.Gui.Reports
{
	public class LoanCodes : Codes<LoanHistory>
	{
		public LoanCodes()
			: base("poz")
		{
		}

		/// <summary>
		/// The cost keys repeat each charge three times. Plain keys take State's Due column, keys
		/// ending in 2 take Paid and keys ending in 3 take ToPay, so opl_odsetki, opl_odsetki2 and
		/// opl_odsetki3 are interest due, paid and left to pay.
		/// </summary>
		protected override IDictionary<string, object> GetCodes(LoanHistory item)
		{
			// A missing income or custom-description object is replaced by an empty instance, so
			// the later property reads need no null checks. Their keys then carry whatever a newly
			// constructed object holds.
			var si = item.Loan.Customer.SourceOfIncome ?? new SourceOfIncome();
			var des = item.Loan.Customer.CustomizedDescription ?? new CustomizedDescription();
			// The correspondence address uses the mailing address and falls back to the main
			// address when none is set.
			var addr = item.Loan.Customer.MailingAddress ?? item.Loan.Customer.Address;

			// When InitialFeeType or ChargesType is 1, the rate prints as an N2 amount with the
			// unit text zł. Otherwise it prints as a percentage with the other unit text, and the
			// opl_dod_st percentage reads RealChargesRate rather than ChargesRate. Rates show five
			// decimals and yearly rates show two. barcode is filled only when BarCodeForContracts
			// is on and a contract number exists, and it encodes ContractNo.ToString(), not the
			// full string. Otherwise barcode is null.
			var data = new Dictionary<string, object>
			{
				{ "rodzaj", item.Loan.LoanDesc },
				{ "nr_umowy", item.Loan.ContractNo?.ToFullString() },
				{ "zabezp", item.Loan.TypeDesc },
				{ "data", item.Loan.Date },
				{ "data_spl", item.Loan.DueDate },
				{ "il_dni", item.Loan.Days },
				{ "il_rat", item.Loan.Installments.Count },
				{ "il_rat_slownie", ((decimal)item.Loan.Installments.Count).Verbalize(false) },
				{ "status_dt", item.Loan.StatusDate },
				{ "status", item.Loan.GetLoanStatusDesc(Global.Settings.OverdueDays) },
				{ "info", item.Loan.Description },
				{ "uzt", item.Loan.UserSymbol },
				{ "zastaw_wart", item.Loan.PawnsEstimatedValue },
				{ "kwota", item.Loan.Amount },
				{ "kwota_slownie", item.Loan.Amount.Verbalize(true) },
				{ "pelnomocnik", item.Loan.Plenipotentiary },
				{ "pelnomocnik_upowaznienie", item.Loan.PlenipotentiaryAuthorization },
				{ "zastaw", item.Loan.ThingsDescEstimated },
				{ "zastaw2", item.Loan.ThingsDescEstimatedWithoutQuantity },
				{ "zastaw30", item.Loan.ThingsShortDesc(30) },
				{ "zastaw15", item.Loan.ThingsShortDesc(15) },
				{ "poreczenie", item.Loan.GuarantorsDesc },
				{ "zabezp_opis", item.Loan.TypeMoreInfo },
				{ "kwota2", item.State.Amount.Paid },
				{ "kwota3", item.State.Amount.ToPay },
				{ "odst_dni", Global.Settings.DaysOfWithdrawal },
				{ "skutek_braku_spl", item.Loan.NoPaymentInfo },
				{ "monity", item.Loan.OtherChargesDesc },
				{ "harmonogram_splat", item.Loan.InstallmentDesc },
				{ "opl_oproc", item.Loan.InterestRate.ToString("0.00000") + "%" },
				{ "opl_oproc_rocz", item.Loan.InterestRateByYear.ToString("0.00") + "%" },
				{ "opl_oproc_przet", item.Loan.OverdueInterestRate.ToString("0.00000") + "%" },
				{ "opl_oproc_przet_rocz", item.Loan.OverdueInterestRateByYear.ToString("0.00") + "%" },
				{ "opl_manip_st", item.Loan.InitialFeeType == 1 ? item.Loan.InitialFeeRate.ToString("N2") : item.Loan.InitialFeeRate.ToString("0.00") + "%" },
				{ "opl_manip_st1", item.Loan.InitialFeeType == 1 ? "zł" : "kwoty pożyczki" },
				{ "opl_dod_st", item.Loan.ChargesType == 1 ? item.Loan.ChargesRate.ToString("N2") : item.Loan.RealChargesRate.ToString("0.000") + "%" },
				{ "opl_dod_st1", item.Loan.ChargesType == 1 ? "zł" : "kwoty pożyczki" },
				{ "opl_dod_min", item.Loan.ChargesMin },
				{ "opl_rrso", CalculateRrso(item).ToString("0.0") + "%" },
				{ "opl_rrso_info", item.Loan.RrsoInfo },
				{ "opl_dod_opis", item.Loan.ChargesDesc },
				{ "opl_odsetki1", item.Loan.Interest },
				{ "opl_manip1", item.Loan.InitialFee },
				{ "opl_dod1", item.Loan.Charges },
				{ "opl_odsetki", item.State.Interest.Due },
				{ "opl_manip", item.State.InitialFee.Due },
				{ "opl_odsetki_manip", item.State.Interest.Due + item.State.InitialFee.Due },
				{ "opl_dod", item.State.Charges.Due },
				{ "opl_wind", item.State.FixedCosts.Due },
				{ "opl_razem", item.State.TotalCosts.Due },
				{ "opl_pozyczka_odsetki_manip", item.State.Amount.Due + item.State.Interest.Due + item.State.InitialFee.Due },
				{ "do_splaty", item.State.Total.Due },
				{ "opl_odsetki2", item.State.Interest.Paid },
				{ "opl_manip2", item.State.InitialFee.Paid },
				{ "opl_odsetki_manip2", item.State.Interest.Paid + item.State.InitialFee.Paid },
				{ "opl_dod2", item.State.Charges.Paid },
				{ "opl_wind2", item.State.FixedCosts.Paid },
				{ "opl_razem2", item.State.TotalCosts.Paid },
				{ "opl_pozyczka_odsetki_manip2", item.State.Amount.Paid + item.State.Interest.Paid + item.State.InitialFee.Paid },
				{ "do_splaty2", item.State.Total.Paid },
				{ "opl_odsetki3", item.State.Interest.ToPay },
				{ "opl_manip3", item.State.InitialFee.ToPay },
				{ "opl_odsetki_manip3", item.State.Interest.ToPay + item.State.InitialFee.ToPay },
				{ "opl_dod3", item.State.Charges.ToPay },
				{ "opl_wind3", item.State.FixedCosts.ToPay },
				{ "opl_razem3", item.State.TotalCosts.ToPay },
				{ "opl_pozyczka_odsetki_manip3", item.State.Amount.ToPay + item.State.Interest.ToPay + item.State.InitialFee.ToPay },
				{ "do_splaty3", item.State.Total.ToPay },
				{ "kli_adres", item.Loan.Customer.Address },
				{ "kli_adres_dl", item.Loan.Customer.Address.AddressWithPostCode },
				{ "kli_adres_koresp", addr.AddressWithPostCode2Lines },
				{ "kli_dok_typ", DocType(item.Loan.Customer) },
				{ "kli_dok_nr", DocNumber(item.Loan.Customer) },
				{ "kli_kontakt", item.Loan.Customer.Contact },
				{ "kli_info", item.Loan.Customer.Info },
				{ "kli_nazwa", item.Loan.Customer.Name },
				{ "kli_nazwisko_rod", item.Loan.Customer.FamilyName },
				{ "kli_nip", item.Loan.Customer.Nip },
				{ "kli_pesel", item.Loan.Customer.Pesel },
				{ "kli_pesel_opis", item.Loan.Customer.PeselDesc },
				{ "kli_tel", item.Loan.Customer.Phone ?? "" },
				{ "kli_typ", item.Loan.Customer.TypeDesc },
				{ "kli_bank_konto", si.BankAccount },
				{ "kli_pracodawca_adres", si.EmployerAddress },
				{ "kli_pracodawca", si.EmployerName },
				{ "kli_pracodawca_info", si.EmployerAdditionalInfo },
				{ "kli_czas_trwania_umowy", si.DurationOfContract },
				{ "kli_forma_zatrudnienia", si.FormOfEmployment },
				{ "kli_wynagrodzenie", si.Salary },
				{ "kli_parametr1", des.Parameter1 },
				{ "kli_parametr2", des.Parameter2 },
				{ "kli_parametr3", des.Parameter3 },
				{ "kli_parametr4", des.Parameter4 },
				{ "kli_parametr5", des.Parameter5 },
				{ "kli_skrot", item.Loan.Customer.CustomerCode() },
				{ "kli_podpis", GetSignature(item.Loan.Customer) },
				{ "barcode", Global.Settings.BarCodeForContracts && item.Loan.ContractNo != null ? BarcodeConverter.Code128.StringToBarcode(item.Loan.ContractNo.ToString()) : null },
			};

			// Second-customer keys are added only when Customer2 is set, so a single-customer loan
			// has no kli2_ keys at all.
			var c2 = item.Loan.Customer2;
			if (c2 != null)
			{
				var si2 = c2.SourceOfIncome ?? new SourceOfIncome();
				var des2 = c2.CustomizedDescription ?? new CustomizedDescription();
				var addr2 = c2.MailingAddress ?? c2.Address;

				// Concat yields the pairs of both maps and ToDictionary rebuilds a single
				// dictionary. This works because every kli2_ key differs from the existing keys; a
				// repeated key would make ToDictionary throw.
				data = data.Concat(new Dictionary<string, object>
				{
					{ "kli2_adres", c2.Address },
					{ "kli2_adres_dl", c2.Address.AddressWithPostCode },
					{ "kli2_adres_koresp", addr2.AddressWithPostCode2Lines },
					{ "kli2_dok_typ", DocType(c2) },
					{ "kli2_dok_nr", DocNumber(c2) },
					{ "kli2_kontakt", c2.Contact },
					{ "kli2_info", c2.Info },
					{ "kli2_nazwa", c2.Name },
					{ "kli2_nazwisko_rod", c2.FamilyName },
					{ "kli2_nip", c2.Nip },
					{ "kli2_pesel", c2.Pesel },
					{ "kli2_pesel_opis", c2.PeselDesc },
					{ "kli2_tel", c2.Phone },
					{ "kli2_typ", c2.TypeDesc },
					{ "kli2_bank_konto", si2.BankAccount },
					{ "kli2_pracodawca_adres", si2.EmployerAddress },
					{ "kli2_pracodawca", si2.EmployerName },
					{ "kli2_pracodawca_info", si2.EmployerAdditionalInfo },
					{ "kli2_czas_trwania_umowy", si2.DurationOfContract },
					{ "kli2_forma_zatrudnienia", si2.FormOfEmployment },
					{ "kli2_wynagrodzenie", si2.Salary },
					{ "kli2_parametr1", des2.Parameter1 },
					{ "kli2_parametr2", des2.Parameter2 },
					{ "kli2_parametr3", des2.Parameter3 },
					{ "kli2_parametr4", des2.Parameter4 },
					{ "kli2_parametr5", des2.Parameter5 },
					{ "kli2_podpis", GetSignature(c2) },
				}).ToDictionary(k => k.Key, v => v.Value);
			}

			return data;
		}

		/// <summary>
		/// Gives the number printed as opl_rrso, which GetCodes formats with one decimal and a
		/// percent sign.
		/// </summary>
		private double CalculateRrso(LoanHistory item)
		{
			var totalCost = item.State.Total.Due;

			// The cost starts as the total due, and under CallDateVersion the additional charges
			// due are taken out. For example, a total due of 1200 with charges due of 50 passes
			// 1150 to the calculator.
			if (Global.Settings.RRSOMethod == RrsoMethod.CallDateVersion)
			{
				totalCost = totalCost - item.State.Charges.Due;
			}

			// When interest accrues on the first day, the end date moves one day past the due
			// date, so the date-based calculation covers one more day.
			var endDate = item.Loan.InterestInFirstDay ? item.Loan.DueDate.AddDays(1) : item.Loan.DueDate;
			var calculator = new LoanStateCalculator();

			// Leasing loans use the overload that takes amount, cost, installment count and the
			// Kind of Schema read as a LoanScheme. Every other loan type uses the start and end
			// dates.
			return item.Loan.Type != LoanType.Leasing
				? calculator.CalculateRRSO(item.Loan.Date, endDate, item.Loan.Amount, totalCost)
				: calculator.CalculateRRSO(item.Loan.Amount, totalCost, item.Loan.Installments.Count, (item.Loan.Schema as LoanScheme).Kind);
		}

		/// <summary>
		/// Gives the label printed before the document number. A natural person with a non-blank
		/// DocNumber gets DocType followed by a colon, and a legal person with a non-blank Nip gets
		/// "Nip:". Any other type, or a blank number, gives null.
		/// </summary>
		private string DocType(Customer customer)
		{
			string type = null;

			if (customer.Type == (int)CustomerType.NaturalPerson &&
				!string.IsNullOrWhiteSpace(customer.DocNumber))
			{
				type = customer.DocType + ":";
			}
			else if (customer.Type == (int)CustomerType.LegalPerson &&
					!string.IsNullOrWhiteSpace(customer.Nip))
			{
				type = "Nip:";
			}

			return type;
		}

		/// <summary>
		/// Pairs with DocType: a natural person yields DocNumber and every other type yields Nip,
		/// even when that value is blank and DocType has returned null.
		/// </summary>
		private string DocNumber(Customer customer)
		{
			return customer.Type == (int)CustomerType.NaturalPerson ? customer.DocNumber : customer.Nip;
		}

		/// <summary>
		/// The stored signature is returned only when the SignaturePad setting is on; otherwise
		/// kli_podpis and kli2_podpis hold null.
		/// </summary>
		private byte[] GetSignature(Customer customer)
		{
			return Global.Settings.SignaturePad ? customer.Signature : null;
		}
	}
}
