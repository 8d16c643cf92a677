/*
 * Maps one PurchasePaymentView row to template values under the "wpl" prefix, which
 * PurchasePaymentCodes also uses. It adds a composed "tresc" line, the payment form, payment and
 * contract numbers in short and full form, and customer fields.
 */
using Ellenia.Core.Gui.Reports;
using Ellenia.Pawnshop.Services.Model.Events;
using System.Collections.Generic;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class PurchasePaymentViewCodes : Codes<PurchasePaymentView>
    {
        public PurchasePaymentViewCodes() : base("wpl")
        {
        }

        protected override IDictionary<string, object> GetCodes(PurchasePaymentView item)
        {
            // With no contract number the line is just the customer name. Otherwise it is the
            // contract number's ToString, a spaced hyphen, then the name.
            string content = item.ContractNo == null 
                ? item.CustomerName 
                : $"{item.ContractNo} - {item.CustomerName}";
            
            return new Dictionary<string, object> {
                { "data", item.Date },
                { "tresc", content },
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
