/*
 * Maps each RepurchaseTerm of one Purchase to template values under the "pro" prefix. The purchase
 * is fixed in the constructor and is read only by WithdrawalRatesDesc, which builds the
 * "odstepne_proc_opis" text.
 */
using System;
using System.Collections.Generic;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Core.Gui;
using Ellenia.Core.Gui.Reports;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class PurchaseEventCodes : Codes<RepurchaseTerm>
    {
        private readonly Purchase _purchase;

        public PurchaseEventCodes(Purchase purchase)
            : base("pro")
        {
            _purchase = purchase;
        }

        protected override IDictionary<string, object> GetCodes(RepurchaseTerm item)
        {
            return new Dictionary<string, object> {
                { "data", item.Date },
                { "nr", item.AnexNo },
                { "data_odkupu", item.DueDate },
                { "termin", item.DueDate },
                { "dni", item.Days },
                { "opis", item.Description },
                { "oplata", item.Charges },
                { "wartosc", item.Amount },
                { "kwota", item.Advance },
                { "wartosc_slownie", item.Amount.Verbalize(true) },
                { "wart_odkupu", item.Amount },
                { "wart_odkupu_slownie", item.Amount.Verbalize(true) },
                { "odstepne_proc_opis", WithdrawalRatesDesc(item) }
            };
        }

        /// <summary>
        /// Returns null for any type other than Commision. With ChargeKind Charges it fills a fixed
        /// sentence: Charges 12.5 and Days 14 produce 12.50 (current-culture separator) and 14.
        /// Otherwise it returns the ToString of WithdrawalRates, or null. _purchase must be
        /// non-null.
        /// </summary>
        private string WithdrawalRatesDesc(RepurchaseTerm item)
        {
            if (_purchase.Type != Pawnshop.Services.Model.Contracts.Purchase.Types.Commision)
            {
                return null;
            }

            if (_purchase.ChargeKind == Contract.ChargeKinds.Charges)
            {
                return string.Format("{0:N2} zł, gdy odstąpienie nastąpi w terminie {1} dni od daty zawarcia umowy", item.Charges, item.Days);
            }

            return item.WithdrawalRates?.ToString();
        }
    }
}
