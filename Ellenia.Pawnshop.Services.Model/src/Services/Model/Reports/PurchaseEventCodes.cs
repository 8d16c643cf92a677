/*
 * Maps one RepurchaseTerm of a purchase contract to template values. The Purchase supplied at
 * construction feeds two derived fields: the goods value, back-calculated from the term's advance,
 * and a withdrawal-charge description that depends on the purchase type and charge kind.
 */
namespace Ellenia.Pawnshop.Services.Model.Reports
{
    using System;
    using System.Collections.Generic;

    using Ellenia.Core.Service.Model.Reports;
    using Ellenia.Core.Services.Model.Extensions;
    using Ellenia.Pawnshop.Services.Model.Contracts;
    using Ellenia.Pawnshop.Services.Model.Events;
    
    public class PurchaseEventCodes : Codes<RepurchaseTerm>
    {
        /// <summary>
        /// One Purchase per instance, shared by every term mapped through it.
        /// </summary>
        private readonly Purchase _purchase;

        public PurchaseEventCodes(Purchase purchase) : base("pro")
        {
            this._purchase = purchase;
        }

        /// <summary>
        /// Several keys are aliases of one value. data_odkupu and termin both carry DueDate,
        /// wartosc and wart_odkupu both carry Amount, and their two verbal forms are identical.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(RepurchaseTerm item)
        {
            var dict = new Dictionary<string, object>()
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
                    { "towary_wart", this.CalculateThingValue(item.Advance) },
                    { "wartosc_slownie", item.Amount.Verbalize(true)},
                    { "wart_odkupu", item.Amount },
                    { "wart_odkupu_slownie", item.Amount.Verbalize(true)},
                    { "odstepne_proc_opis", this.WithdrawalRatesDesc(item)}
                };
            return dict;
        }

        /// <summary>
        /// With an AdvanceRate percentage, the value is the advance scaled by 100/rate and rounded
        /// to two places with midpoints away from zero. Advance 800 at rate 80 gives 1000.00;
        /// advance 100 at rate 30 gives 333.33. Without a rate, the purchase's stored ThingsValue
        /// is returned whatever the advance. The rate must be non-zero, since decimal division by
        /// zero throws DivideByZeroException.
        /// </summary>
        private decimal CalculateThingValue(decimal advance)
        {
            if (this._purchase.AdvanceRate.HasValue)
            {
                return Math.Round(new decimal(100)*advance/this._purchase.AdvanceRate.Value, 2, MidpointRounding.AwayFromZero);
            }

            return this._purchase.ThingsValue;
        }

        /// <summary>
        /// Only purchases with Type 3 get a description; all other types return null.
        /// </summary>
        private string WithdrawalRatesDesc(RepurchaseTerm item)
        {
            if (this._purchase.Type != 3)
                return null;

            // A non-zero ChargeKind uses the term's own WithdrawalRates text, which is null when
            // absent. ChargeKind 0 builds a sentence from the flat charge and the day count
            // instead.
            if (this._purchase.ChargeKind != 0) return item.WithdrawalRates?.ToString();

            // For Charges 12.5 and Days 14 this yields 12.50 zł followed by the 14-day clause. N2
            // uses the current culture's separators.
            const string template = "{0:N2} zł, gdy odstąpienie nastąpi w terminie {1} dni od daty zawarcia umowy";
            return string.Format(template, item.Charges, item.Days);
        }
    }
}
