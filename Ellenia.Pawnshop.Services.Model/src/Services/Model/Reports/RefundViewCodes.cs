/*
 * Maps a RefundView row to template values for refund listings, combining refund, contract and
 * sale-settlement figures into one flat dictionary.
 */
namespace Ellenia.Pawnshop.Services.Model.Reports
{
    using System.Collections.Generic;

    using Ellenia.Core.Service.Model.Reports;
    using Ellenia.Pawnshop.Services.Model.Events;

    public class RefundViewCodes : Codes<RefundView>
    {
        public RefundViewCodes() : base("zwr")
        { }

        /// <summary>
        /// Refund and contract numbers appear twice: raw, and through ToFullString under the _dl
        /// keys, which are null when the number is null. Nothing is derived here: kwota is the
        /// view's own Refund value and sprz_do_rozl its own SaleToSettle.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(RefundView item)
        {
            var dict = new Dictionary<string, object>
                {
                    { "data", item.Date },
                    { "nr_zwrotu", item.RefundNo },
                    { "nr_zwrotu_dl", item.RefundNo?.ToFullString() },
                    { "forma_pl", item.PaymentFormDesc },
                    { "data_umowy", item.ContractDate },
                    { "nr_umowy", item.ContractNo },
                    { "nr_umowy_dl", item.ContractNo?.ToFullString() },
                    { "klient", item.Customer },
                    { "poz_zaleg", item.LoanArrears },
                    { "sprzedaz", item.Sale },
                    { "sprz_rozl", item.SaleSettled },
                    { "sprz_do_rozl", item.SaleToSettle },
                    { "nadwyzka", item.Surplus },
                    { "nadwyzka_prow", item.SurplusFee },
                    { "kwota", item.Refund }
                };
            return dict;
        }
    }
}
