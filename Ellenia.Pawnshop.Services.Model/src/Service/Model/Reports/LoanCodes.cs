/*
 * Builds the value dictionary for one LoanHistory entry. Loan terms and formatted rates come from
 * item.Loan, and cost figures come from item.State in three series: Due with no suffix, Paid with
 * suffix 2 and ToPay with suffix 3. The main customer's details follow, and when the loan has a
 * second customer a parallel "kli2_" block is merged in. The injected Settings supply the
 * overdue-day threshold for the status text, the withdrawal days, the RRSO method, and the barcode
 * and signature switches. Private helpers compute the RRSO figure, a customer's document label and
 * number, and the optional signature bytes, so both customer blocks are filled the same way.
 */
using System.Collections.Generic;
using System.Linq;

using Ellenia.Core.Services.Model.Customers;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Core.Service.Model.Reports;

using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    /// <summary>
    /// Um Codes
    /// </summary>
    public class LoanCodes : Codes<LoanHistory>
    {
        /// <summary>
        /// GetCodes and its helpers read OverdueDays, DaysOfWithdrawal, RRSOMethod,
        /// BarCodeForContracts and SignaturePad from this object.
        /// </summary>
        private readonly Settings _settings;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoanCodes"/> class.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public LoanCodes(Settings settings)
            : base("poz")
        {
            // Not checked here. GetCodes reads it for every item, so it must be non-null by then.
            _settings = settings;
        }

        /// <summary>
        /// Gets the codes.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        protected override IDictionary<string, object> GetCodes(LoanHistory item)
        {
            // Missing income data is replaced by a fresh SourceOfIncome, so the "kli_bank_konto"
            // to "kli_wynagrodzenie" lookups read that instance's property values instead of
            // dereferencing null.
            var sourceOfIncome = item.Loan.Customer.SourceOfIncome ?? new SourceOfIncome();
            // The same fallback covers the five custom parameters read into "kli_parametr1" to
            // "kli_parametr5".
            var customizedDescription = item.Loan.Customer.CustomizedDescription ?? new CustomizedDescription();
            // The correspondence address falls back to the main address. Customer.Address itself
            // is dereferenced for "kli_adres_dl", so it must not be null either way.
            var mailingAddress = item.Loan.Customer.MailingAddress ?? item.Loan.Customer.Address;

            // Key suffixes follow the state columns: "opl_odsetki", "opl_odsetki2" and
            // "opl_odsetki3" hold Interest.Due, Interest.Paid and Interest.ToPay. Combined keys
            // are plain sums. With Interest.Due 30 and InitialFee.Due 20, "opl_odsetki_manip" is
            // 50, and adding Amount.Due 1000 gives 1050 for "opl_pozyczka_odsetki_manip". Interest
            // rates print with five decimals and yearly rates with two, each followed by "%". Fee
            // and charge rates print as an N2 amount with "zł" when their type is 1. Otherwise
            // they print as a percentage, and the charge percentage then uses RealChargesRate
            // rather than ChargesRate. "kli_tel" falls back to an empty string.
            var codes = new Dictionary<string, object>
                            {
                                { "rodzaj", item.Loan.LoanDesc },
                                { "nr_umowy", item.Loan.ContractNo != null ? item.Loan.ContractNo.ToFullString() : null },
                                { "zabezp", item.Loan.TypeDesc },
                                { "data", item.Loan.Date },
                                { "data_spl", item.Loan.DueDate },
                                { "il_dni", item.Loan.Days },
                                { "il_rat", item.Loan.Installments.Count },
                                { "il_rat_slownie", ((decimal)item.Loan.Installments.Count).Verbalize(false) },
                                { "status_dt", item.Loan.StatusDate },
                                { "status", item.Loan.GetLoanStatusDesc(_settings.OverdueDays) },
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
                                { "odst_dni", _settings.DaysOfWithdrawal },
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
                                { "kli_adres_koresp", mailingAddress.AddressWithPostCode2Lines },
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
                                { "kli_bank_konto", sourceOfIncome.BankAccount },
                                { "kli_pracodawca_adres", sourceOfIncome.EmployerAddress },
                                { "kli_pracodawca", sourceOfIncome.EmployerName },
                                { "kli_pracodawca_info", sourceOfIncome.EmployerAdditionalInfo },
                                { "kli_czas_trwania_umowy", sourceOfIncome.DurationOfContract },
                                { "kli_forma_zatrudnienia", sourceOfIncome.FormOfEmployment },
                                { "kli_wynagrodzenie", sourceOfIncome.Salary },
                                { "kli_parametr1", customizedDescription.Parameter1 },
                                { "kli_parametr2", customizedDescription.Parameter2 },
                                { "kli_parametr3", customizedDescription.Parameter3 },
                                { "kli_parametr4", customizedDescription.Parameter4 },
                                { "kli_parametr5", customizedDescription.Parameter5 },
                                { "kli_skrot", item.Loan.Customer.CustomerCode() },
                                { "kli_podpis", GetSignature(item.Loan.Customer) },
                                { "barcode", _settings.BarCodeForContracts && item.Loan.ContractNo != null ? item.Loan.ContractNo.ToString().ToCode128() : null }
                            };

            // The second customer is optional. Without one, the result holds only the main
            // customer's keys.
            var customer2 = item.Loan.Customer2;

            if (customer2 != null)
            {
                // These are the same income and description fallbacks as for the main customer,
                // applied to the second one.
                var sourceOfIncome2 = customer2.SourceOfIncome ?? new SourceOfIncome();
                var customizedDescription2 = customer2.CustomizedDescription ?? new CustomizedDescription();
                // Unlike the two fallbacks above, this still needs customer2.Address to be
                // non-null, because "kli2_adres_dl" reads it.
                var mailingAddress2 = customer2.MailingAddress ?? customer2.Address;

                // Concat yields the pairs of both dictionaries, and ToDictionary builds a new one
                // from them. ToDictionary throws ArgumentException on a repeated key, so every key
                // added here must stay distinct from the main set, which the "kli2_" names keep.
                codes = codes.Concat(new Dictionary<string, object>
                                         {
                                             { "kli2_adres", customer2.Address },
                                             { "kli2_adres_dl", customer2.Address.AddressWithPostCode },
                                             { "kli2_adres_koresp", mailingAddress2.AddressWithPostCode2Lines },
                                             { "kli2_dok_typ", DocType(customer2) },
                                             { "kli2_dok_nr", DocNumber(customer2) },
                                             { "kli2_kontakt", customer2.Contact },
                                             { "kli2_info", customer2.Info },
                                             { "kli2_nazwa", customer2.Name },
                                             { "kli2_nazwisko_rod", customer2.FamilyName },
                                             { "kli2_nip", customer2.Nip },
                                             { "kli2_pesel", customer2.Pesel },
                                             { "kli2_pesel_opis", customer2.PeselDesc },
                                             { "kli2_tel", customer2.Phone },
                                             { "kli2_typ", customer2.TypeDesc },
                                             { "kli2_bank_konto", sourceOfIncome2.BankAccount },
                                             { "kli2_pracodawca_adres", sourceOfIncome2.EmployerAddress },
                                             { "kli2_pracodawca", sourceOfIncome2.EmployerName },
                                             { "kli2_pracodawca_info", sourceOfIncome2.EmployerAdditionalInfo },
                                             { "kli2_czas_trwania_umowy", sourceOfIncome2.DurationOfContract },
                                             { "kli2_forma_zatrudnienia", sourceOfIncome2.FormOfEmployment },
                                             { "kli2_wynagrodzenie", sourceOfIncome2.Salary },
                                             { "kli2_parametr1", customizedDescription2.Parameter1 },
                                             { "kli2_parametr2", customizedDescription2.Parameter2 },
                                             { "kli2_parametr3", customizedDescription2.Parameter3 },
                                             { "kli2_parametr4", customizedDescription2.Parameter4 },
                                             { "kli2_parametr5", customizedDescription2.Parameter5 },
                                             { "kli2_podpis", GetSignature(customer2) }
                                         }).ToDictionary(k => k.Key, v => v.Value);
            }

            // A new dictionary is built on every call, so nothing returned for one item is shared
            // with another.
            return codes;
        }

        /// <summary>
        /// Computes the percentage shown as "opl_rrso" from the loan amount and a total due. The
        /// calculator overload is chosen by loan type.
        /// </summary>
        private double CalculateRrso(LoanHistory item)
        {
            // The starting point is the full total due from the loan state.
            var totalDue = item.State.Total.Due;
            // Under the InitialFeeInterest method the additional charges are left out. With
            // Total.Due 1200 and Charges.Due 50, the calculator receives 1150, while any other
            // method passes the full 1200.
            if (this._settings.RRSOMethod == RrsoMethod.InitialFeeInterest)
                totalDue -= item.State.Charges.Due;
            // When interest counts from the first day, the period end moves one day past DueDate,
            // so a loan due on 31 March is measured to 1 April.
            var maxDate = !item.Loan.InterestInFirstDay ? item.Loan.DueDate : item.Loan.DueDate.AddDays(1.0);
            // A calculator is created per call, and nothing from it is kept between items.
            var loanStateCalculator = new LoanStateCalculator();
            // Non-installment loans use the date-range overload with the loan date and maxDate.
            // Installment loans use the count-based overload, which requires Loan.Schema to be a
            // LoanScheme: otherwise the as-cast yields null and reading Kind throws
            // NullReferenceException. The caller prints the result with one decimal, so 12.34
            // becomes "12.3%".
            return item.Loan.Type != LoanType.Installment
                       ? loanStateCalculator.CalculateRRSO(item.Loan.Date, maxDate, item.Loan.Amount, totalDue)
                       : loanStateCalculator.CalculateRRSO(item.Loan.Amount, totalDue, item.Loan.Installments.Count, (item.Loan.Schema as LoanScheme).Kind);
        }

        /// <summary>
        /// Returns the label printed before a customer's document number, or null when there is
        /// nothing to label. A Type 1 customer with a number gets its DocType followed by a colon,
        /// and a Type 2 customer with a NIP gets "Nip:".
        /// </summary>
        private string DocType(Customer customer)
        {
            string str = null;
            // A blank or whitespace-only number counts as missing, so no label is printed for it.
            if (customer.Type == 1 && !string.IsNullOrWhiteSpace(customer.DocNumber))
                str = customer.DocType + ":";
            else if (customer.Type == 2 && !string.IsNullOrWhiteSpace(customer.Nip))
                str = "Nip:";
            // Any other Type value, or a type whose number is blank, yields null.
            return str;
        }

        private string DocNumber(Customer customer)
        {
            // Type 1 customers get their document number, and every other type gets Nip. A Type 3
            // customer therefore gets Nip as its number here, even though DocType returns null for
            // it.
            return customer.Type != 1 ? customer.Nip : customer.DocNumber;
        }

        private byte[] GetSignature(Customer customer)
        {
            // Signature bytes are passed on only when the SignaturePad setting is on. Otherwise
            // the value is null, whatever the customer has stored.
            return !this._settings.SignaturePad ? null : customer.Signature;
        }
    }
}
