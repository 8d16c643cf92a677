/*
 * Maps a PurchasePaymentView row to template values for payment listings. It builds a one-line
 * description from contract number and customer, and exposes the payment and contract numbers in
 * both raw and full-string form.
 */
namespace Ellenia.Pawnshop.Services.Model.Reports
{
    using System.Collections.Generic;

    using Ellenia.Core.Service.Model.Reports;
    using Ellenia.Pawnshop.Services.Model.Events;

    public class PurchasePaymentViewCodes : Codes<PurchasePaymentView>
    {
        public PurchasePaymentViewCodes() : base("wpl")
        { }

        protected override IDictionary<string, object> GetCodes(PurchasePaymentView item)
        {
            // Without a contract, the description is just the customer name. With one, it becomes
            // the contract (through its ToString), a spaced dash, then the name.
            var info = item.ContractNo == null
                           ? item.CustomerName
                           : $"{item.ContractNo} - {item.CustomerName}";

            // numer and numer_umowy carry the number objects themselves, while the _dl keys carry
            // ToFullString results, null when the number is null. The VAT rate gets no decimal
            // places and a trailing percent sign.
            var dict = new Dictionary<string, object>()
                {
                    { "data", item.Date },
                    { "tresc", info },
                    { "forma_platnosci", item.PaymentFormDesc },
                    { "numer", item.PaymentNo },
                    { "numer_dl", item.PaymentNo?.ToFullString() },
                    { "numer_umowy", item.ContractNo },
                    { "numer_umowy_dl", item.ContractNo?.ToFullString() },
                    { "klient", item.CustomerAndAddress },
                    { "klient_nazwa", item.CustomerName },
                    { "klient_adres", item.CustomerAddress },
                    { "zaliczka", item.Advance },
                    { "odstapienie", item.WithdrawalGross },
                    { "odstapienie_net", item.WithdrawalNet },
                    { "odstapienie_vat", item.WithdrawalVat },
                    { "odstapienie_st_vat", item.WithdrawalVatRate.ToString("0")+ "%" },
                    { "razem", item.Total},
                };
            return dict;
        }
    }
}
