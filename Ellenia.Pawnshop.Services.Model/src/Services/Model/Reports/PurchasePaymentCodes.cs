/*
 * Maps a PurchasePayment event to template values for a payment document. It exposes the
 * withdrawal and the totals as net, VAT and gross, with verbal forms of the gross figures produced
 * by Verbalize(true).
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Services.Model.Reports
{
    public class PurchasePaymentCodes : Codes<PurchasePayment>
    {
        public PurchasePaymentCodes() : base("wpl")
        { }

        /// <summary>
        /// pozyczka and zaliczka are both filled from Advance, so templates using either key work.
        /// numer is null when PaymentNo is null. The VAT rate is rendered with no decimal places
        /// plus a percent sign, so a rate of 23 becomes 23%, and any fractional part is rounded
        /// off.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(PurchasePayment item)
        {
            var dict = new Dictionary<string, object>()
                {
                    { "data", item.Date },
                    { "opis", item.Description },
                    { "numer", item.PaymentNo?.ToFullString() },
                    { "pozyczka", item.Advance },
                    { "zaliczka", item.Advance },
                    { "forma_platnosci", item.PaymentFormDesc },
                    { "odstapienie", item.WithdrawalGross },
                    { "odstapienie_slownie", item.WithdrawalGross.Verbalize(true)},
                    { "odstapienie_net", item.WithdrawalNet },
                    { "odstapienie_vat", item.WithdrawalVat },
                    { "odstapienie_st_vat", item.WithdrawalVatRate.ToString("0")+ "%" },
                    { "razem_net", item.TotalNet },
                    { "razem_vat", item.TotalVat },
                    { "razem", item.TotalGross },
                    { "razem_slownie", item.TotalGross.Verbalize(true)},
                    { "pozostalo", item.AfterPayment }
                };
            return dict;
        }
    }
}
