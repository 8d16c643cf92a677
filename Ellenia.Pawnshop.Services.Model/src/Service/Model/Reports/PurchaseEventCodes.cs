/*
 * Maps one RepurchaseTerm of a purchase to a dictionary for the "pro" Codes base. The parent
 * Purchase is held from construction and supplies the advance rate, stored goods value, type and
 * charge kind. Dates, amounts, days and charges come from the term itself. CalculateThingValue
 * derives the goods value back from the term's advance. WithdrawalRatesDesc follows the
 * purchase-level rule but uses the term's own figures.
 */
using System;
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Service.Model.Reports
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
            return new Dictionary<string, object>
            {
                { "data", item.Date },
                { "nr", item.AnexNo },
                { "data_odkupu", item.DueDate },
                { "termin", item.DueDate },
                { "dni", item.Days },
                { "opis", item.Description },
                { "oplata", item.Charges },
                { "wartosc", item.Amount },
                { "kwota", item.Advance },
                { "towary_wart", CalculateThingValue(item.Advance) },
                { "wartosc_slownie", item.Amount.Verbalize(true) },
                { "wart_odkupu", item.Amount },
                { "wart_odkupu_slownie", item.Amount.Verbalize(true) },
                { "odstepne_proc_opis", WithdrawalRatesDesc(item) }
            };
        }

        /// <summary>
        /// Inverts the advance percentage: value = 100 * advance / rate, rounded half away from
        /// zero to two places; e.g. advance 700 at rate 70 gives 1000.00, and advance 100 at rate
        /// 30 gives 333.33. Without a rate it returns the purchase's stored ThingsValue. A rate of
        /// 0 throws DivideByZeroException.
        /// </summary>
        private decimal CalculateThingValue(decimal advance)
        {
            return _purchase.AdvanceRate.HasValue
                ? Math.Round(100 * advance / _purchase.AdvanceRate.Value, 2, MidpointRounding.AwayFromZero)
                : _purchase.ThingsValue;
        }

        /// <summary>
        /// Null for non-Sale purchases. Flat charges are described with this term's Charges and
        /// Days rather than the purchase's, so each term shows its own figures.
        /// </summary>
        private string WithdrawalRatesDesc(RepurchaseTerm item)
        {
            if (_purchase.Type != PurchaseType.Sale)
            {
                return null;
            }

            return _purchase.ChargeKind == ChargeKind.Flat
                ? string.Format("{0:N2} zł, gdy odstąpienie nastąpi w terminie {1} dni od daty zawarcia umowy",
                    item.Charges, item.Days)
                : item.WithdrawalRates?.ToString();
        }
    }
}
