/*
 * Turns a purchase together with its computed state into a dictionary of agreement placeholder
 * values under the "zak" prefix. Values come from three sources: the purchase itself, its state
 * (advance and withdrawal amounts, each given as due, paid and to pay), and the customer's
 * identity, address, income and custom parameters. Contract value and charges depend on the
 * purchase kind through two helpers that share the same kind split, and their sum is printed
 * unless the kind is precious goods. Settings decide whether the complaint text, the signature
 * image and a contract barcode appear.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Settings = Ellenia.Pawnshop.Services.Model.Config.Settings;

namespace Ellenia.Pawnshop.Services.Model.Reports 
{    
    /// <summary>
    /// Purchase and buy-back agreement codes under the "zak" prefix.
    /// </summary>
    public class PurchaseCodes : Codes<PurchaseHistory> 
    {
        /// <summary>
        /// Read on every GetCodes call for ComplaintProcedure, SignaturePad and
        /// BarCodeForContracts.
        /// </summary>
        private readonly Settings _settings;

        public PurchaseCodes(Settings settings) : base("zak")
        {
            _settings = settings;
        }

        /// <summary>
        /// Needs non-null Purchase, State, Customer and customer Address, because these are
        /// dereferenced without checks. The state parts (Advance, WithdrawalAll and so on) may each
        /// be null and then give null cells. Redemption amount is Amount + RedemptionProfit; for
        /// example 1000 + 150 gives 1150, also written out in words.
        /// </summary>
        protected sealed override IDictionary<string, object> GetCodes(PurchaseHistory item)
        {
            var purchase = item.Purchase;
            var state = item.State;
            var customer = purchase.Customer;
            // Missing income and custom description data are replaced with empty objects, so those
            // keys become default values instead of throwing.
            var sourceOfIncome = customer.SourceOfIncome ?? new SourceOfIncome();
            var parameters = customer.CustomizedDescription ?? new CustomizedDescription();
            // With no mailing address, the main address is printed instead.
            var mailingAddress = customer.MailingAddress ?? customer.Address;

            // Each key must be unique, because a collection initializer calls Add and a repeated
            // key throws at run time. "data_odkupu" and "termin" both carry RedemptionDate.
            // "umowa_razem3" adds two nullable decimals, so a null on either side gives null. For
            // example, a credit purchase of 1000 with current profit 50 gives 1050, while a used
            // goods purchase with no Advance gives null. "barcode" is null when the setting is off
            // or ContractNo is null.
            return new Dictionary<string, object>
            {
                {"nr_umowy", purchase.ContractNo?.ToFullString()},
                {"rodzaj", purchase.TypeDesc },
                {"data", purchase.Date},
                {"status_dt", purchase.StatusDate },
                {"info", purchase.Description},
                {"uzt", purchase.UserSymbol },

                {"kwota", purchase.Amount },
                {"kwota_slownie", purchase.Amount.Verbalize() },

                {"towary_wart", purchase.ThingsValue },
                {"towary", purchase.ThingsDescAlienation },
                {"towary_opis", purchase.ThingsDesc },
                {"towary_opis_dod", purchase.ThingsDescEx },
                {"towary_opis2", purchase.ThingsDesc2 },
                {"towary30", purchase.ThingsShortDesc(30)},
                {"towary15", purchase.ThingsShortDesc(15)},
                {"towary_il", purchase.ThingsShortDesc()},

                {"data_odkupu", purchase.RedemptionDate},
                {"termin", purchase.RedemptionDate},

                {"kwota_odkupu", purchase.Amount + purchase.RedemptionProfit },
                {"kwota_odkupu_slownie", (purchase.Amount + purchase.RedemptionProfit).Verbalize() },
                {"kwota_marzy", purchase.RedemptionProfit },
                {"procent", purchase.RedemptionPrecent },

                {"procent_dzienny", purchase.RedemptionProfitDailyRate },
                {"min_oplata", purchase.RedemptionMinProfit},

                {"zaliczka1", state.Advance?.Due},
                {"zaliczka2", state.Advance?.Paid},
                {"zaliczka3", state.Advance?.ToPay},

                {"odstepne1", state.WithdrawalAll?.Due},
                {"odstepne2", state.WithdrawalAll?.Paid},
                {"odstepne3", state.WithdrawalAll?.ToPay},

                {"odstepne_p3", state.WithdrawalOverdue?.ToPay},
                {"zaliczka_odstepne1", state.WithdrawalTotal?.Due},
                {"zaliczka_odstepne2", state.WithdrawalTotal?.Paid},
                {"zaliczka_odstepne3", state.WithdrawalTotal?.ToPay},

                {"odstepne_proc_opis", WithdrawalRatesDesc(purchase)},

                {"odstepne_przet_proc", purchase.RedemptionOverdueProfitDailyRate},

                {"zaliczka_proc", $"{purchase.AdvanceRate} %"},

                {"pelnomocnik", purchase.Plenipotentiary },
                {"pelnomocnik_upowaznienie", purchase.PlenipotentiaryAuthorization },

                {"umowa_wartosc3", GetContractAmount(item) },
                {"umowa_oplaty3", GetContractCharges(item) },
                { "umowa_razem3", purchase.Type == PurchaseKind.PreciousGoods ? null : GetContractAmount(item) + GetContractCharges(item)},

                {"reklamacja", _settings.ComplaintProcedure},

                {"kli_adres", customer.Address },
                {"kli_adres_dl", customer.Address.AddressWithPostCode },
                {"kli_adres_koresp", mailingAddress.AddressWithPostCode2Lines },
                {"kli_dok_typ", customer.DocType },
                {"kli_dok_nr", customer.DocNumber },
                {"kli_kontakt", customer.Contact },
                {"kli_info", customer.Info },
                {"kli_nazwa", customer.Name },
                {"kli_nazwisko_rod", customer.FamilyName},
                {"kli_nip", customer.Nip },
                {"kli_pesel", customer.Pesel },
                {"kli_pesel_opis", customer.PeselDesc },
                {"kli_tel", customer.Phone },
                {"kli_typ", customer.TypeDesc },

                {"kli_bank_konto", sourceOfIncome.BankAccount },
                {"kli_pracodawca_adres", sourceOfIncome.EmployerAddress },
                {"kli_pracodawca", sourceOfIncome.EmployerName },
                {"kli_pracodawca_info", sourceOfIncome.EmployerAdditionalInfo },
                {"kli_czas_trwania_umowy", sourceOfIncome.DurationOfContract },
                {"kli_forma_zatrudnienia", sourceOfIncome.FormOfEmployment },
                {"kli_wynagrodzenie", sourceOfIncome.Salary },

                {"kli_parametr1", parameters.Parameter1 },
                {"kli_parametr2", parameters.Parameter2 },
                {"kli_parametr3", parameters.Parameter3 },
                {"kli_parametr4", parameters.Parameter4 },
                {"kli_parametr5", parameters.Parameter5 },

                {"kli_skrot", customer.CustomerCode() },
                {"kli_podpis", GetSignature(customer) },

                {"barcode", _settings.BarCodeForContracts ? purchase.ContractNo?.ToString().ToCode128() : null}
            };
        }

        /// <summary>
        /// Contract value depends on purchase kind: none for precious goods, the amount for credit
        /// kinds and the advance still due for used goods. Any unlisted kind gives null.
        /// </summary>
        private decimal? GetContractAmount(PurchaseHistory item)
        {
            // This split must stay aligned with GetContractCharges, since "umowa_razem3" adds the
            // two results.
            switch (item.Purchase.Type)
            {
                case PurchaseKind.PreciousGoods:
                    return null;
                case PurchaseKind.CreditPurchase:
                case PurchaseKind.CreditSale:
                    return item.Purchase.Amount;
                case PurchaseKind.UsedGoods:
                    // A used goods purchase with no Advance in its state gives null here.
                    return item.State.Advance?.ToPay;
            }

            return null;
        }

        /// <summary>
        /// Charges follow the same kind split: current profit for credit kinds and the outstanding
        /// withdrawal fee for used goods.
        /// </summary>
        private decimal? GetContractCharges(PurchaseHistory item)
        {
            // The kinds mirror GetContractAmount, so that value and charges describe the same
            // contract kind.
            switch (item.Purchase.Type)
            {
                case PurchaseKind.PreciousGoods:
                    return null;
                case PurchaseKind.CreditPurchase:
                case PurchaseKind.CreditSale:
                    return item.State.CurrentProfit;
                case PurchaseKind.UsedGoods:
                    // Null when the state has no WithdrawalAll part.
                    return item.State.WithdrawalAll?.ToPay;
            }

            return null;
        }

        /// <summary>
        /// The signature image is printed only when the signature pad setting is on.
        /// </summary>
        private byte[] GetSignature(Customer customer)
        {
            // When the setting is off, no image is printed even if the customer has a stored
            // signature.
            if (_settings.SignaturePad)
            {
                return customer.Signature;
            }

            return null;
        }

        /// <summary>
        /// Only used goods purchases get a rate description. A contract-wide charge is shown as one
        /// amount within the term, and other charges use the rate list text.
        /// </summary>
        private string WithdrawalRatesDesc(Purchase purchase)
        {
            if (purchase.Type != PurchaseKind.UsedGoods)
            {
                return null;
            }

            // RedemptionProfit is formatted with two decimal places under the current culture. For
            // example, a profit of 150 and Days of 30 give a sentence naming 150 zł and a 30-day
            // term.
            if (purchase.ChargeKind == PurchaseProfitChargeKind.Contract)
            {
                return $"{purchase.RedemptionProfit:N2} zł, gdy odstąpienie nastąpi w terminie {purchase.Days} dni od daty zawarcia umowy";
            }

            // For other charge kinds, the text comes from the rate list's ToString, and a missing
            // rate list gives null.
            return purchase.WithdrawalRates?.ToString();
        }
    }
}
