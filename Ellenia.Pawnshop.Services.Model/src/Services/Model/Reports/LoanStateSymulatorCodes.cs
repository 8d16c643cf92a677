/*
 * Builds a day-by-day simulation table of a loan's balance. GetTableCodes picks a run of day
 * offsets from the loan date and wraps each in a LoanStateProxy, then passes the list to the base
 * table builder, which renders rows through GetCodes. A proxy computes its LoanState only when
 * State is first read. One shared delegate serves all proxies, and it creates a new
 * LoanStateCalculator over the loan's events for each date.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Settings = Ellenia.Pawnshop.Services.Model.Config.Settings;

namespace Ellenia.Pawnshop.Services.Model.Reports 
{    
    public class LoanStateSymulatorCodes : Codes<LoanStateProxy> 
    {
        public LoanStateSymulatorCodes() : base("sym")
        {
        }

        protected sealed override IDictionary<string, object> GetCodes(LoanStateProxy item)
        {
            // State is read through the proxy's cache, so these reads cause at most one
            // calculation per row. A proxy without a calculator yields null in every balance
            // entry.
            return new Dictionary<string, object>
            {
                {"data", item.Date},
                {"dni", item.Days},
                {"pozyczka", item.State?.Amount.ToPay},

                {"opl", item.State?.TotalCostsWithoutLatePaymentFee.ToPay},
                {"opl_po_term", item.State?.LatePaymentFee.ToPay},
                {"opl_razem", item.State?.TotalCosts.ToPay},

                {"do_splaty", item.State?.Total.ToPay}
            };
        }

        public DataTable GetTableCodes(LoanHistory loanHistory, Settings settings, DateTime? from = null)
        {
            // Example: a 30-day loan, ChargesSimulationAfterDueDate 10, simulation before the due
            // date and InterestInFirstDay false gives Range(1, 40), days 1 to 40. With the
            // before-due option off it gives Range(30, 10), days 30 to 39. A from value only moves
            // the start, using whole days truncated; the count still comes from the settings.
            var startDay = from != null 
                ? (from.Value - loanHistory.Loan.Date).Days 
                : settings.ChargesSimulationBeforeDueDate
                    ? (loanHistory.Loan.InterestInFirstDay ? 0 : +1)
                    : loanHistory.Loan.Days;

            var numberOfDays = settings.ChargesSimulationBeforeDueDate 
                ? loanHistory.Loan.Days + settings.ChargesSimulationAfterDueDate 
                : settings.ChargesSimulationAfterDueDate;

            Func<DateTime, LoanState> calculator = date => new LoanStateCalculator(settings).Calculate(date, loanHistory.Events);

            var items = Enumerable.Range(startDay, numberOfDays)
                .Select(x => new LoanStateProxy(x, loanHistory.Loan.Date.AddDays(x), calculator))
                .ToList();

            return GetTableCodes(items, false);
        }
    }

    public class LoanStateProxy
    {
        private readonly Func<DateTime, LoanState> _stateCalculator;
        /// <summary>
        /// Filled by the first State read. If the calculator returns null it stays null and is
        /// tried again on the next read.
        /// </summary>
        private LoanState _state;

        /// <summary>
        /// With a null calculator, State always returns null.
        /// </summary>
        public LoanStateProxy() : this(0, DateTime.MinValue, null)
        {
        }

        public LoanStateProxy(int days, DateTime date, Func<DateTime, LoanState> stateCalculator)
        {
            Days = days;
            Date = date;
            _stateCalculator = stateCalculator;
        }

        public int Days { get; set; }

        public DateTime Date { get; set; }

        public LoanState State
        {
            get
            {
                if (_state == null && _stateCalculator != null)
                {
                    _state = _stateCalculator(Date);
                }

                return _state;
            }
        }
    }
}
