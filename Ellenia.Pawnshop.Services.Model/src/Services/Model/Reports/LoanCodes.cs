/*
 * Builds the named values for one loan history record: contract terms from the loan, amounts from
 * the record's state, data for the borrower and, when present, a second customer, and a picture
 * and name pair for each pledged item. Settings supply day offsets, the overdue day count, the
 * RRSO method, the sale surplus basis and the barcode and signature flags. Two helpers derive
 * figures the loan does not store: a projected amount due after some days, capped by the loan's
 * limit, and the RRSO. The three maps are concatenated into one dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Settings = Ellenia.Pawnshop.Services.Model.Config.Settings;

namespace Ellenia.Pawnshop.Services.Model.Reports
{
    public class LoanCodes : Codes<LoanHistory>
    {
        /// <summary>
        /// Shared by every helper; the signature and barcode entries depend only on its flags, not
        /// on the loan.
        /// </summary>
        private readonly Settings _settings;

        public LoanCodes(Settings settings) : base("poz")
        {
            _settings = settings;
        }

        /// <summary>
        /// State values come in three columns. Keys without a suffix use Due, keys ending in 2 use
        /// Paid, keys ending in 3 use ToPay, and keys ending in 1 come from the loan itself. Sale
        /// entries are null when the state has no sale. Pledges go to electronic auction only when
        /// the amount exceeds 500, so exactly 500 gives direct sale. Fees of type 1 print as an N2
        /// number with zł and other types as a percentage; the extra-charge percentage uses
        /// RealChargesRate rather than ChargesRate.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(LoanHistory item)
        {
            // An absent source of income or customized description is replaced by a new instance,
            // so the entries below read its default properties instead of dereferencing null.
            var si = item.Loan.Customer.SourceOfIncome ?? new Core.Services.Model.Customers.SourceOfIncome();
            var cd = item.Loan.Customer.CustomizedDescription ?? new Core.Services.Model.Customers.CustomizedDescription();
            // Falls back to the main address when no mailing address is set.
            var mailingAddress = item.Loan.Customer.MailingAddress ?? item.Loan.Customer.Address;
            // May be null; the kli2 entries are added only when it is present.
            var customer2 = item.Loan.Customer2;
            // Uses the same replacement by a new instance as for the first customer, and also
            // applies it when the second customer itself is null.
            var si2 = customer2?.SourceOfIncome ?? new Core.Services.Model.Customers.SourceOfIncome();
            var cd2 = customer2?.CustomizedDescription ?? new Core.Services.Model.Customers.CustomizedDescription();
            // Null when there is no second customer; it is read only inside the block built for
            // one.
            var mailingAddress2 = customer2?.MailingAddress ?? customer2?.Address;
            // Type 0 gives a flat percentage with one decimal (fee 2.5 gives "2.5%"). Type 1 gives
            // a three-decimal percentage with the per-day wording. Any other type, null included,
            // gives null.
            var pawnsLatePaymentFeeDesc = item.Loan.PawnsLatePaymentFeeType == 0
                ? $"{item.Loan.PawnsLatePaymentFee:0.0}%"
                : item.Loan.PawnsLatePaymentFeeType == 1
                    ? $"{item.Loan.PawnsLatePaymentFee:0.000}% za każdy dzień zwłoki"
                    : null;
            // Null only when the fee type is unset. Otherwise the fee is applied as a percentage
            // of Total.Due: fee 2 on 1000 due gives "20.00 zł", with the per-day wording added for
            // type 1. A type other than 0 or 1 therefore still gets an amount while the
            // description above stays null.
            var pawnsLatePaymentFeeAmountDesc = !item.Loan.PawnsLatePaymentFeeType.HasValue
                ? null
                : $"{0.01m * item.Loan.PawnsLatePaymentFee.Value * item.State.Total.Due:0.00} {(item.Loan.PawnsLatePaymentFeeType == 1 ? "zł za każdy dzień zwłoki" : "zł")}";
            // Borrower entries are joined with the second-customer entries only when Customer2 is
            // set. They are also joined with zdjecie1, zdjecie1_nazwa and onward, one pair per
            // pledged item, numbered from 1 in the order of Things. ToDictionary throws on a
            // duplicate key, so a new key must not reuse a name from the other maps.
            return new Dictionary<string, object>
            {
                {"rodzaj", item.Loan.LoanDesc},
                {"nr_umowy", item.Loan.ContractNo?.ToFullString()},
                {"zabezp", item.Loan.TypeDesc},
                {"data", item.Loan.Date},
                {"data_spl", item.Loan.DueDate},
                {"data_spl_30", item.Loan.TermDate},
                {"data_spl_sym", item.Loan.DueDate.AddDays(_settings.ChargesSimulationAfterDueDate)},
                {"il_dni", item.Loan.Days},
                {"il_rat", item.Loan.Installments.Count},
                {"il_rat_slownie", ((decimal) item.Loan.Installments.Count).Verbalize(false)},
                {"status_dt", item.Loan.StatusDate },
                {"status", item.Loan.GetLoanStatusDesc(_settings.OverdueDays)},
                {"info", item.Loan.Description},
                {"uzt", item.Loan.UserSymbol},
                {"zastaw_wart", item.Loan.PawnsEstimatedValue},
                {"kwota", item.Loan.Amount},
                {"kwota_slownie", item.Loan.Amount.Verbalize()},
                {"pelnomocnik", item.Loan.Plenipotentiary},
                {"pelnomocnik_upowaznienie", item.Loan.PlenipotentiaryAuthorization},
                {"zastaw", item.Loan.ThingsDescEstimated},
                {"zastaw2", item.Loan.ThingsDescEstimatedWithoutQuantity},
                {"zastaw30", item.Loan.ThingsShortDesc(30)},
                {"zastaw15", item.Loan.ThingsShortDesc(15)},
                {"poreczenie", item.Loan.GuarantorsDesc},
                {"zabezp_opis", item.Loan.TypeMoreInfo},
                {"kwota2", item.State.Amount.Paid},
                {"kwota3", item.State.Amount.ToPay},
                {"odst_dni", _settings.DaysOfWithdrawal},
                {"skutek_braku_spl", item.Loan.NoPaymentInfo},
                {"monity", item.Loan.OtherChargesDesc},
                {"harmonogram_splat", item.Loan.InstallmentDesc},
                {"zastaw_tryb_sprz", item.Loan.Amount > 500 ? "aukcja elektroniczna" : "sprzedaż bezpośrednia"},
                {"reklamacja", _settings.ComplaintProcedure},
                {"zwrot_nadwyzki", _settings.RefundTypeDescription},
                {"opl_oproc", $"{item.Loan.InterestRate:0.00000}%"},
                {"opl_oproc_rocz", $"{item.Loan.InterestRateByYear:0.00}%"},
                {"opl_oproc_przet", $"{item.Loan.OverdueInterestRate:0.00000}%"},
                {"opl_oproc_przet_rocz", $"{item.Loan.OverdueInterestRateByYear:0.00}%"},
                {"opl_manip_st", item.Loan.InitialFeeType == 1 ? item.Loan.InitialFeeRate.ToString("N2") : $"{item.Loan.InitialFeeRate:0.00}%"},
                {"opl_manip_st1", item.Loan.InitialFeeType == 1 ? "zł" : "kwoty pożyczki"},
                {"opl_dod_st", item.Loan.ChargesType == 1 ? item.Loan.ChargesRate.ToString("N2") : $"{item.Loan.RealChargesRate:0.0000}%"},
                {"opl_dod_st1", item.Loan.ChargesType == 1 ? "zł" : "kwoty pożyczki"},
                {"opl_dod_min", item.Loan.ChargesMin},
                {"opl_rrso", $"{CalculateRrso(item):0.0}%"},
                {"opl_rrso_info", item.Loan.RrsoInfo },
                {"opl_dod_opis", item.Loan.ChargesDesc},
                {"opl_zast_po_term_opis", pawnsLatePaymentFeeDesc},
                {"opl_zast_po_term_st", $"{item.Loan.PawnsLatePaymentFee:0.00}%"},
                {"opl_zast_po_term_kwota", pawnsLatePaymentFeeAmountDesc},
                {"opl_zast_sprz_st", $"{item.Loan.PawnsAfterSaleFee:0.00}%"},
                {"opl_odsetki1", item.Loan.Interest},
                {"opl_manip1", item.Loan.InitialFee},
                {"opl_dod1", item.Loan.Charges},
                {"opl_odsetki", item.State.Interest.Due},
                {"opl_manip", item.State.InitialFee.Due},
                {"opl_odsetki_manip", item.State.Interest.Due + item.State.InitialFee.Due},
                {"opl_dod", item.State.Charges.Due},
                {"opl_wind", item.State.FixedCosts.Due},
                {"opl_zast_po_term", item.State.LatePaymentFee.Due},
                {"opl_razem", item.State.TotalCosts.Due},
                {"opl_razem_slownie", item.State.TotalCosts.Due.Verbalize()},
                {"opl_pozyczka_odsetki_manip", item.State.Amount.Due + item.State.Interest.Due + item.State.InitialFee.Due},
                {"do_splaty", item.State.Total.Due},
                {"do_splaty_30", CalculateOverdueOnDay(item, 30)},
                {"do_splaty_sym", CalculateOverdueOnDay(item, _settings.ChargesSimulationAfterDueDate)},
                {"do_splaty_slownie", item.State.Total.Due.Verbalize()},
                {"opl_odsetki2", item.State.Interest.Paid},
                {"opl_manip2", item.State.InitialFee.Paid},
                {"opl_odsetki_manip2", item.State.Interest.Paid + item.State.InitialFee.Paid},
                {"opl_dod2", item.State.Charges.Paid},
                {"opl_wind2", item.State.FixedCosts.Paid},
                {"opl_zast_po_term2", item.State.LatePaymentFee.Paid},
                {"opl_razem2", item.State.TotalCosts.Paid},
                {"opl_pozyczka_odsetki_manip2", item.State.Amount.Paid + item.State.Interest.Paid + item.State.InitialFee.Paid},
                {"do_splaty2", item.State.Total.Paid},
                {"opl_odsetki3", item.State.Interest.ToPay},
                {"opl_manip3", item.State.InitialFee.ToPay},
                {"opl_odsetki_manip3", item.State.Interest.ToPay + item.State.InitialFee.ToPay},
                {"opl_dod3", item.State.Charges.ToPay},
                {"opl_wind3", item.State.FixedCosts.ToPay},
                {"opl_zast_po_term3", item.State.LatePaymentFee.ToPay},
                {"opl_razem3", item.State.TotalCosts.ToPay},
                {"opl_pozyczka_odsetki_manip3", item.State.Amount.ToPay + item.State.Interest.ToPay + item.State.InitialFee.ToPay},
                {"do_splaty3", item.State.Total.ToPay},
                {"sprz_brutto", item.State.Sale?.SaleAmount},
                {"sprz_netto", item.State.Sale?.SaleAmountNet},
                {"sprz_rozl", item.State.Sale?.Settled},
                {"sprz_do_rozl", item.State.Sale?.Remain(_settings.CalculateSurplusFromSaleNet)},
                {"kli_adres", item.Loan.Customer.Address},
                {"kli_adres_dl", item.Loan.Customer.Address.AddressWithPostCode},
                {"kli_adres_koresp", mailingAddress.AddressWithPostCode2Lines},
                {"kli_dok_typ", DocType(item.Loan.Customer)},
                {"kli_dok_nr", DocNumber(item.Loan.Customer)},
                {"kli_kontakt", item.Loan.Customer.Contact},
                {"kli_info", item.Loan.Customer.Info},
                {"kli_nazwa", item.Loan.Customer.Name},
                {"kli_nazwisko_rod", item.Loan.Customer.FamilyName},
                {"kli_nip", item.Loan.Customer.Nip},
                {"kli_pesel", item.Loan.Customer.Pesel},
                {"kli_pesel_opis", item.Loan.Customer.PeselDesc},
                {"kli_tel", item.Loan.Customer.Phone ?? ""},
                {"kli_typ", item.Loan.Customer.TypeDesc},
                {"kli_bank_konto", si.BankAccount},
                {"kli_bank_konto_opis", string.IsNullOrEmpty(si.BankAccount) ? "brak" : si.BankAccount},
                {"kli_pracodawca_adres", si.EmployerAddress},
                {"kli_pracodawca", si.EmployerName},
                {"kli_pracodawca_info", si.EmployerAdditionalInfo},
                {"kli_czas_trwania_umowy", si.DurationOfContract},
                {"kli_forma_zatrudnienia", si.FormOfEmployment},
                {"kli_wynagrodzenie", si.Salary },
                {"kli_parametr1", cd.Parameter1 },
                {"kli_parametr2", cd.Parameter2 },
                {"kli_parametr3", cd.Parameter3 },
                {"kli_parametr4", cd.Parameter4 },
                {"kli_parametr5", cd.Parameter5 },
                {"kli_skrot", item.Loan.Customer.CustomerCode() },
                {"kli_podpis", GetSignature(item.Loan.Customer)},
                {"barcode", _settings.BarCodeForContracts ? item.Loan.ContractNo?.ToString().ToCode128() : null}
            }.Concat(customer2 == null ? new Dictionary<string, object>() : new Dictionary<string, object>
            {
                {"kli2_adres", customer2.Address},
                {"kli2_adres_dl", customer2.Address.AddressWithPostCode},
                {"kli2_adres_koresp", mailingAddress2.AddressWithPostCode2Lines},
                {"kli2_dok_typ", DocType(customer2)},
                {"kli2_dok_nr", DocNumber(customer2)},
                {"kli2_kontakt", customer2.Contact},
                {"kli2_info", customer2.Info},
                {"kli2_nazwa", customer2.Name},
                {"kli2_nazwisko_rod", customer2.FamilyName},
                {"kli2_nip", customer2.Nip},
                {"kli2_pesel", customer2.Pesel},
                {"kli2_pesel_opis", customer2.PeselDesc},
                {"kli2_tel",  customer2.Phone},
                {"kli2_typ", customer2.TypeDesc},
                {"kli2_bank_konto", si2.BankAccount},
                {"kli2_pracodawca_adres", si2.EmployerAddress},
                {"kli2_pracodawca", si2.EmployerName},
                {"kli2_pracodawca_info", si2.EmployerAdditionalInfo},
                {"kli2_czas_trwania_umowy", si2.DurationOfContract},
                {"kli2_forma_zatrudnienia", si2.FormOfEmployment},
                {"kli2_wynagrodzenie", si2.Salary },
                {"kli2_parametr1", cd2.Parameter1 },
                {"kli2_parametr2", cd2.Parameter2 },
                {"kli2_parametr3", cd2.Parameter3 },
                {"kli2_parametr4", cd2.Parameter4 },
                {"kli2_parametr5", cd2.Parameter5 },
                {"kli2_podpis", GetSignature(customer2)}
            }).Concat(item.Loan.Things?.Any() != true ? new Dictionary<string, object>() : item.Loan.Things.SelectMany((x, i) => new[]
            {
                new KeyValuePair<string, object>($"zdjecie{i + 1}", x.Picture?.Body),
                new KeyValuePair<string, object>($"zdjecie{i + 1}_nazwa", x.Description)
            })).ToDictionary(k => k.Key, v => v.Value);
        }

        /// <summary>
        /// Projects the amount due after the given number of days under two late-fee rules and
        /// returns the smaller, so the loan's limit caps the fee. Example: 1000 due, limit 10, fee
        /// 0.5 of type 1 and 30 days give 1100 and 1150, so 1100 is returned.
        /// </summary>
        private decimal CalculateOverdueOnDay(LoanHistory item, int days)
        {
            // If the limit or fee is null, the lifted multiplication is null and "?? 0" yields 0.
            // That projection then equals the amount due.
            var calc1 = item.State.Total.Due * (1 + (0.01m * item.Loan.Limits.PawnsLatePaymentFee ?? 0));
            // Type 0 applies the fee once whatever the day count. Any other type multiplies it by
            // the days, and so does an unset type, because null is not equal to 0.
            var calc2 = item.State.Total.Due * (1 + (0.01m * item.Loan.PawnsLatePaymentFee * (item.Loan.PawnsLatePaymentFeeType == 0 ? 1 : days) ?? 0));
            // With no limit set, the first projection equals the amount due, so the result never
            // exceeds it.
            return Math.Min(calc1, calc2);
        }

        /// <summary>
        /// Compares the total due now with the loan amount, over the loan's period or over its
        /// instalments.
        /// </summary>
        private double CalculateRrso(LoanHistory item)
        {
            var amount = item.State.Total.Due;
            // Under the InitialFeeInterest method, extra charges are left out of the cost base, so
            // they do not raise the rate.
            if (_settings.RRSOMethod == RrsoMethod.InitialFeeInterest)
                amount -= item.State.Charges.Due;

            // When interest accrues from the first day, the period is lengthened by one day.
            var dueDate = item.Loan.InterestInFirstDay
                ? item.Loan.DueDate.AddDays(1)
                : item.Loan.DueDate;
            // A new calculator is created for each call from the same settings.
            var calculator = new LoanStateCalculator(_settings);
            // Single-payment loans use the date span; instalment loans use the instalment count
            // and the scheme kind instead of dates.
            if (item.Loan.Type != LoanType.Installment)
                return calculator.CalculateRRSO(item.Loan.Date, dueDate, item.Loan.Amount, amount);
            else
                return calculator.CalculateRRSO(item.Loan.Amount, amount, item.Loan.Installments.Count,
                    (item.Loan.Schema as Config.LoanScheme).Kind);
        }

        /// <summary>
        /// Returns a label ending in a colon only when the matching number is filled in. Type 1
        /// gives the document type, type 2 gives a fixed NIP label, and anything else gives null.
        /// </summary>
        private string DocType(Core.Services.Model.Customers.Customer customer)
        {
            string result = null;
            if (customer.Type == 1 && !string.IsNullOrWhiteSpace(customer.DocNumber))
                result = customer.DocType + ":";
            else if (customer.Type == 2 && !string.IsNullOrWhiteSpace(customer.Nip))
                result = "Nip:";
            return result;
        }

        /// <summary>
        /// Type 1 returns the document number; every other type returns the NIP without checking
        /// for blanks, so a number can appear beside a null label.
        /// </summary>
        private string DocNumber(Core.Services.Model.Customers.Customer customer)
        {
            return customer.Type == 1
                ? customer.DocNumber
                : customer.Nip;
        }

        /// <summary>
        /// Returns null while the signature pad setting is off. Unlike the invoice codes there is
        /// no fallback signature, so a customer without one yields null.
        /// </summary>
        private byte[] GetSignature(Core.Services.Model.Customers.Customer customer)
        {
            return _settings.SignaturePad ? customer.Signature : null;
        }
    }
}
