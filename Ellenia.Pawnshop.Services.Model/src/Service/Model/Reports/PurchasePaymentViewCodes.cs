/*
 * Maps a PurchasePaymentView row to a dictionary for the "wpl" Codes base, the same string
 * PurchasePaymentCodes passes. It builds one combined text cell from the contract number and
 * customer name. Both the raw and full forms of the payment and contract numbers are exposed. It
 * reports a single Total with no amounts in words.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class PurchasePaymentViewCodes : Codes<PurchasePaymentView>
    {
        public PurchasePaymentViewCodes()
            : base("wpl")
        {
        }

        protected override IDictionary<string, object> GetCodes(PurchasePaymentView item)
        {
            // Without a contract the cell is just the customer name; with one it is the contract's
            // ToString(), then " - ", then the name.
            var tresc = item.ContractNo == null
                ? item.CustomerName
                : item.ContractNo.ToString() + " - " + item.CustomerName;

            return new Dictionary<string, object>
            {
                { "data", item.Date },
                { "tresc", tresc },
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
                { "odstapienie_st_vat", item.WithdrawalVatRate.ToString("0") + "%" },
                { "razem", item.Total }
            };
        }
    }
}
