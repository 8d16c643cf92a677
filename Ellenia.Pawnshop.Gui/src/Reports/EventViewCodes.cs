/*
 * Two mappers turn event views into report values. EventViewCodes flattens one EventView into its
 * date, document number, description, per-category amounts and balances. EventViewCountersCodes
 * flattens an EventViewCounters object into per-category entries. Both pass the same string to the
 * Codes base constructor, and every counter key ends in a suffix, so no counter key clashes with
 * an EventView key.
 */
using System.Collections.Generic;

using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Gui;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Gui.Model;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class EventViewCodes : Codes<EventView>
    {
        private bool _summary;

        /// <summary>
        /// With the default false, the saldo entry uses Balance; passing true switches it to
        /// NextBalance. saldo_p stays PrevBalance in both cases.
        /// </summary>
        public EventViewCodes(bool summary = false)
            : base("ka")
        {
            _summary = summary;
        }

        protected override IDictionary<string, object> GetCodes(EventView item)
        {
            // nr_dok holds the document number object itself, and nr_dok_dl holds its full string
            // form, which is null when there is no number.
            return new Dictionary<string, object>
            {
                { "data", item.Date },
                { "nr_dok", item.DocumentNo },
                { "nr_dok_dl", item.DocumentNo?.ToFullString() },
                { "tresc", item.RegDescription },
                { "tresc2", item.RegDescription2 },
                { "pozyczki", item.Loans },
                { "zakupy", item.Purchases },
                { "uzupelnienia", item.Supplements },
                { "wydatki", item.Expenses },
                { "splaty", item.Payments },
                { "splaty_opl", item.PaymentCosts },
                { "sprzedaz", item.Sales },
                { "przychod", item.Income },
                { "rozchod", item.Outcome },
                { "saldo", _summary ? item.NextBalance : item.Balance },
                { "saldo_p", item.PrevBalance },
            };
        }
    }

    public class EventViewCountersCodes : Codes<EventViewCounters>
    {
        public EventViewCountersCodes()
            : base("ka")
        {
        }

        protected override IDictionary<string, object> GetCodes(EventViewCounters item)
        {
            return new Dictionary<string, object>
            {
                { "pozyczki_il", item.Loans },
                { "zakupy_il", item.Purchases },
                { "sprzedaz_il", item.Sales },
                { "uzupelnienia_il", item.Supplements },
                { "splaty_il", item.Payments },
                { "wydatki_il", item.Expenses },
            };
        }
    }
}
