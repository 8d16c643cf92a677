/*
 * Flattens a PurchaseHistory into one dictionary for the "zak" Codes base. Contract fields come
 * from item.Purchase, payment figures from item.State, and customer data from the purchase's
 * customer. When the customer's source of income or customized description is null, an empty
 * object is used, so those keys take default values. GetContractAmount and GetContractCharges
 * decide, per purchase type, what counts as the contract value and its charges, and both return
 * null for plain purchases. The injected Settings switch the contract barcode and the signature
 * image on or off.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class PurchaseCodes : Codes<PurchaseHistory>
    {
        /// <summary>
        /// Only two flags are read from it: BarCodeForContracts for the barcode key and
        /// SignaturePad for the signature.
        /// </summary>
        private readonly Settings _settings;

        public PurchaseCodes(Settings settings)
            : base("zak")
        {
            _settings = settings;
        }

        protected override IDictionary<string, object> GetCodes(PurchaseHistory item)
        {
            var c = item.Purchase;
            // The Advance and Withdrawal entries of the state are read with ?., so a missing entry
            // gives null keys rather than an exception.
            var s = item.State;
            // The customer and its Address are dereferenced without null checks, so the purchase
            // must carry a customer with an address.
            var customer = c.Customer;
            // Empty substitutes let the employer and parameter keys read default property values
            // when the customer has no such data.
            var source = customer.SourceOfIncome ?? new SourceOfIncome();
            var customized = customer.CustomizedDescription ?? new CustomizedDescription();
            // The correspondence address falls back to the residential address when no mailing
            // address is set.
            var correspondence = customer.MailingAddress ?? customer.Address;

            // The redemption amount is Amount plus RedemptionProfit; e.g. 1000 + 150 gives 1150,
            // and its words form calls Verbalize() without the true argument used elsewhere.
            // "zaliczka_proc" formats AdvanceRate followed by " %", so 70 becomes "70 %" and a
            // null rate gives " %". "umowa_razem3" is null for the Purchase type; otherwise it is
            // the lifted decimal? sum, so it is null if either side is null. With barcodes
            // enabled, ContractNo is converted by ToString() without ?., so it must be non-null.
            return new Dictionary<string, object>
            {
                { "nr_umowy", c.ContractNo?.ToFullString() },
                { "rodzaj", c.TypeDesc },
                { "data", c.Date },
                { "status_dt", c.StatusDate },
                { "info", c.Description },
                { "uzt", c.UserSymbol },
                { "kwota", c.Amount },
                { "kwota_slownie", c.Amount.Verbalize(true) },
                { "towary_wart", c.ThingsValue },
                { "towary", c.ThingsDescAlienation },
                { "towary_opis", c.ThingsDesc },
                { "towary_opis2", c.ThingsDesc2 },
                { "towary30", c.ThingsShortDesc(30) },
                { "towary15", c.ThingsShortDesc(15) },
                { "data_odkupu", c.RedemptionDate },
                { "termin", c.RedemptionDate },
                { "kwota_odkupu", c.Amount + c.RedemptionProfit },
                { "kwota_odkupu_slownie", (c.Amount + c.RedemptionProfit).Verbalize() },
                { "kwota_marzy", c.RedemptionProfit },
                { "procent", c.RedemptionPrecent },
                { "procent_dzienny", c.RedemptionProfitDailyRate },
                { "min_oplata", c.RedemptionMinProfit },
                { "zaliczka1", s.Advance?.Due },
                { "zaliczka2", s.Advance?.Paid },
                { "zaliczka3", s.Advance?.ToPay },
                { "odstepne1", s.WithdrawalAll?.Due },
                { "odstepne2", s.WithdrawalAll?.Paid },
                { "odstepne3", s.WithdrawalAll?.ToPay },
                { "odstepne_p3", s.WithdrawalOverdue?.ToPay },
                { "zaliczka_odstepne1", s.WithdrawalTotal?.Due },
                { "zaliczka_odstepne2", s.WithdrawalTotal?.Paid },
                { "zaliczka_odstepne3", s.WithdrawalTotal?.ToPay },
                { "odstepne_proc_opis", WithdrawalRatesDesc(c) },
                { "odstepne_przet_proc", c.RedemptionOverdueProfitDailyRate },
                { "zaliczka_proc", string.Format("{0} %", c.AdvanceRate) },
                { "pelnomocnik", c.Plenipotentiary },
                { "pelnomocnik_upowaznienie", c.PlenipotentiaryAuthorization },
                { "umowa_wartosc3", GetContractAmount(item) },
                { "umowa_oplaty3", GetContractCharges(item) },
                {
                    "umowa_razem3",
                    c.Type == PurchaseType.Purchase ? null : GetContractAmount(item) + GetContractCharges(item)
                },
                { "kli_adres", customer.Address },
                { "kli_adres_dl", customer.Address.AddressWithPostCode },
                { "kli_adres_koresp", correspondence.AddressWithPostCode2Lines },
                { "kli_dok_typ", customer.DocType },
                { "kli_dok_nr", customer.DocNumber },
                { "kli_kontakt", customer.Contact },
                { "kli_info", customer.Info },
                { "kli_nazwa", customer.Name },
                { "kli_nazwisko_rod", customer.FamilyName },
                { "kli_nip", customer.Nip },
                { "kli_pesel", customer.Pesel },
                { "kli_pesel_opis", customer.PeselDesc },
                { "kli_tel", customer.Phone },
                { "kli_typ", customer.TypeDesc },
                { "kli_bank_konto", source.BankAccount },
                { "kli_pracodawca_adres", source.EmployerAddress },
                { "kli_pracodawca", source.EmployerName },
                { "kli_pracodawca_info", source.EmployerAdditionalInfo },
                { "kli_czas_trwania_umowy", source.DurationOfContract },
                { "kli_forma_zatrudnienia", source.FormOfEmployment },
                { "kli_wynagrodzenie", source.Salary },
                { "kli_parametr1", customized.Parameter1 },
                { "kli_parametr2", customized.Parameter2 },
                { "kli_parametr3", customized.Parameter3 },
                { "kli_parametr4", customized.Parameter4 },
                { "kli_parametr5", customized.Parameter5 },
                { "kli_skrot", customer.CustomerCode() },
                { "kli_podpis", GetSignature(customer) },
                { "barcode", _settings.BarCodeForContracts ? c.ContractNo.ToString().ToCode128() : null }
            };
        }

        /// <summary>
        /// Value column for the contract summary: null for outright purchases, the lent amount for
        /// loans, and the advance still to pay for sales; e.g. a loan of 1000 yields 1000.
        /// </summary>
        private decimal? GetContractAmount(PurchaseHistory item)
        {
            switch (item.Purchase.Type)
            {
                case PurchaseType.Purchase:
                    return null;
                case PurchaseType.Loan:
                    return item.Purchase.Amount;
                case PurchaseType.Sale:
                    return item.State.Advance?.ToPay;
                default:
                    // Purchase types not listed also get null, which makes the summary total null
                    // for them as well.
                    return null;
            }
        }

        /// <summary>
        /// Charges column paired with GetContractAmount: the state's current profit for loans and
        /// the outstanding withdrawal for sales; e.g. a loan of 1000 with current profit 45 gives a
        /// summary total of 1045.
        /// </summary>
        private decimal? GetContractCharges(PurchaseHistory item)
        {
            switch (item.Purchase.Type)
            {
                case PurchaseType.Purchase:
                    return null;
                case PurchaseType.Loan:
                    return item.State.CurrentProfit;
                case PurchaseType.Sale:
                    return item.State.WithdrawalAll?.ToPay;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns the customer's stored signature bytes only when the signature pad setting is on,
        /// otherwise null.
        /// </summary>
        private byte[] GetSignature(Core.Services.Model.Customers.Customer customer)
        {
            return _settings.SignaturePad ? customer.Signature : null;
        }

        /// <summary>
        /// Yields a description only for Sale contracts. With flat charging it puts
        /// RedemptionProfit (N2 in the current culture) and the contract Days into a fixed
        /// sentence. Otherwise it uses WithdrawalRates.ToString(), or null when there are no rates.
        /// </summary>
        private string WithdrawalRatesDesc(Purchase purchase)
        {
            if (purchase.Type != PurchaseType.Sale)
            {
                return null;
            }

            return purchase.ChargeKind == ChargeKind.Flat
                ? string.Format("{0:N2} zł, gdy odstąpienie nastąpi w terminie {1} dni od daty zawarcia umowy",
                    purchase.RedemptionProfit, purchase.Days)
                : purchase.WithdrawalRates?.ToString();
        }
    }
}
