/*
 * Maps a Refund event to template values. It adds two amounts derived from the sale surplus: what
 * is due back, and what is still outstanding after settlement.
 */
using System;
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Services.Model.Reports
{
    public class RefundCodes : Codes<Refund>
    {
        public RefundCodes() : base("zwr")
        { }

        protected override IDictionary<string, object> GetCodes(Refund item)
        {
            // do_zwrotu is Surplus minus SurplusFee, and pozostalo also subtracts SaleSettled;
            // both are floored at zero. With surplus 100, fee 15 and settled 50 they are 85 and
            // 35. With settled 90 they are 85 and 0 rather than -5.
            var dict = new Dictionary<string, object>
                {
                    { "data", item.Date },
                    { "numer", item.RefundNo },
                    { "opis", item.Description },
                    { "nr_zewn", item.ExternalNo },
                    { "forma_platnosci", item.PaymentFormDesc },
                    { "kwota", item.Amount },
                    { "kwota_slownie", item.Amount.Verbalize(true)},
                    { "sprzedaz", item.Sale },
                    { "nadwyzka", item.Surplus },
                    { "nadwyzka_prow", item.SurplusFee },
                    { "do_zwrotu", Math.Max(0, item.Surplus - item.SurplusFee) },
                    { "zwrocono", item.SaleSettled },
                    { "pozostalo", Math.Max(0, item.Surplus - item.SurplusFee - item.SaleSettled) }
                };
            return dict;
        }
    }
}
