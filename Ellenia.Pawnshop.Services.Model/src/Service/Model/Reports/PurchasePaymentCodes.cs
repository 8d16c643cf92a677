/*
 * Maps one PurchasePayment to a dictionary for the "wpl" Codes base. The withdrawal and the total
 * are split into net, VAT and gross, the gross amounts are also given in words, and the balance
 * remaining after the payment is included. Only the payment number, the verbalized amounts and the
 * VAT rate are formatted here; everything else is copied.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class PurchasePaymentCodes : Codes<PurchasePayment>
    {
        public PurchasePaymentCodes()
            : base("wpl")
        {
        }

        /// <summary>
        /// The VAT rate uses the "0" format plus a percent sign, so 23 becomes "23%" and fractional
        /// rates are shown rounded to a whole number.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(PurchasePayment item)
        {
            return new Dictionary<string, object>
            {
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
