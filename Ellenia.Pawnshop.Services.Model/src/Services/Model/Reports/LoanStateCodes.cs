/*
 * Builds 101 report values for one loan, keyed "0" to "100", each the amount still to pay on a
 * date that many days past the loan date. LoanStateCalculator replays the loan's events up to each
 * date; days beyond the cutoff set in GetCodes get "-" instead.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Settings = Ellenia.Pawnshop.Services.Model.Config.Settings;

namespace Ellenia.Pawnshop.Services.Model.Reports
{
    public class LoanStateCodes : Codes<LoanHistory>
    {
        private readonly Settings _settings;
        private readonly int _startDay;

        /// <summary>
        /// startDay shifts every simulated date while keys stay 0-based: with startDay 5, key "0"
        /// is the loan date plus 5 days.
        /// </summary>
        public LoanStateCodes(Settings settings, int startDay = 0) : base("st")
        {
            _settings = settings;
            _startDay = startDay;
        }

        protected override IDictionary<string, object> GetCodes(LoanHistory item)
        {
            // With the setting off, all 101 days are computed. Otherwise only days up to Loan.Days
            // are computed; with 30 days, keys "0".."30" hold amounts and "31".."100" hold "-".
            var skipCharges = _settings.SkipChargesSimulationAfterDueDate ? item.Loan.Days : 100;
            var calculator = new LoanStateCalculator(_settings);
            var result = new Dictionary<string, object>();

            for (var day = 0; day <= 100; day++)
            {
                if (day <= skipCharges)
                {
                    var d = item.Loan.Date.AddDays(_startDay + day);
                    var state = calculator.Calculate(d, item.Events);

                    result.Add(day.ToString(), state.TotalCosts.ToPay);
                }
                else
                {
                    result.Add(day.ToString(), "-");
                }
            }

            return result;
        }
    }
}
