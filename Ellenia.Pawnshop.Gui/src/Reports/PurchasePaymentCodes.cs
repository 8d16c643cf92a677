/*
 * Maps one PurchasePayment to template values under the "wpl" prefix. It gives the withdrawal and
 * total amounts as gross, net and VAT, and adds Verbalize(true) forms of the two gross amounts.
 */
using System.Collections.Generic;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Core.Gui;
using Ellenia.Core.Gui.Reports;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class PurchasePaymentCodes : Codes<PurchasePayment>
    {
        public PurchasePaymentCodes()
            : base("wpl")
        {
        }

        protected override IDictionary<string, object> GetCodes(PurchasePayment item)
        {
            return new Dictionary<string, object> {
                { "data", item.Date },
                { "opis", item.Description },
                { "numer", item.PaymentNo?.ToFullString() },
                { "pozyczka", item.Advance },
                { "odstapienie", item.WithdrawalGross },
                { "odstapienie_slownie", item.WithdrawalGross.Verbalize(true) },
                { "odstapienie_net", item.WithdrawalNet },
                { "odstapienie_vat", item.WithdrawalVat },
                { "odstapienie_st_vat", item.WithdrawalVatRate.ToString("0") + "%" },
                { "razem_net", item.TotalNet },
                { "razem_vat", item.TotalVat },
                { "razem", item.TotalGross },
                { "razem_slownie", item.TotalGross.Verbalize(true) },
                { "pozostalo", item.AfterPayment }
            };
        }
    }
}
