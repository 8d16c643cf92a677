/*
 * Two mappings share the "ka" argument to the Codes<T> base. EventViewCodes maps one EventView
 * row: amounts per kind of operation plus balances. EventViewCountersCodes maps the counts per
 * kind held by an EventViewCounters. A constructor flag on the first decides which balance fills
 * "saldo". Both read the item as given and build a new dictionary per call.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class EventViewCodes : Codes<EventView>
    {
        /// <summary>
        /// Set once in the constructor. It picks NextBalance over Balance for the "saldo" entry.
        /// </summary>
        private readonly bool _summary;

        /// <summary>
        /// Defaults to false, which makes "saldo" show Balance.
        /// </summary>
        public EventViewCodes(bool summary = false)
            : base("ka")
        {
            _summary = summary;
        }

        /// <summary>
        /// "saldo" depends on _summary, while "saldo_p" is always PrevBalance whatever the flag.
        /// DocumentNo appears both raw and as ToFullString text, which is null for a null number.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(EventView item) =>
            new Dictionary<string, object>
            {
                { "data",       item.Date },
                { "nr_dok",     item.DocumentNo },
                { "nr_dok_dl",  item.DocumentNo?.ToFullString() },
                { "tresc",      item.RegDescription },
                { "tresc2",     item.RegDescription2 },
                { "pozyczki",   item.Loans },
                { "zakupy",     item.Purchases },
                { "uzupelnienia", item.Supplements },
                { "wydatki",    item.Expenses },
                { "splaty",     item.Payments },
                { "splaty_opl", item.PaymentCosts },
                { "sprzedaz",   item.Sales },
                { "przychod",   item.Income },
                { "rozchod",    item.Outcome },
                { "saldo",      _summary ? item.NextBalance : item.Balance },
                { "saldo_p",    item.PrevBalance }
            };
    }

    /// <summary>
    /// Every key ends in "_il", so none of them repeats a key used by EventViewCodes under the same
    /// "ka" argument.
    /// </summary>
    public class EventViewCountersCodes : Codes<EventViewCounters>
    {
        public EventViewCountersCodes()
            : base("ka")
        {
        }

        protected override IDictionary<string, object> GetCodes(EventViewCounters item) =>
            new Dictionary<string, object>
            {
                { "pozyczki_il",    item.Loans },
                { "zakupy_il",      item.Purchases },
                { "sprzedaz_il",    item.Sales },
                { "uzupelnienia_il", item.Supplements },
                { "splaty_il",      item.Payments },
                { "wydatki_il",     item.Expenses }
            };
    }
}
