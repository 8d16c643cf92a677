using System.Collections.Generic;

using Ellenia.Core.Service.Model.Reports;

using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    /// <summary>
    /// State Codes
    /// </summary>
    public class LoanStateCodes : Codes<LoanHistory>
    {
        /// <summary>
        /// When true, every offset up to 100 days is calculated even past the loan term.
        /// </summary>
        private readonly bool _showAfterDueDate;

        private readonly int _startDay;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoanStateCodes"/> class.
        /// </summary>
        /// <param name="showAfterDueDate">if set to <c>true</c> [show after due date].</param>
        /// <param name="startDay">The start day.</param>
        public LoanStateCodes(bool showAfterDueDate, int startDay = 0)
            : base("st")
        {
            _showAfterDueDate = showAfterDueDate;
            _startDay = startDay;
        }

        /// <summary>
        /// Gets the codes.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        protected override IDictionary<string, object> GetCodes(LoanHistory item)
        {
            // The table always has keys "0" to "100". With a 30-day loan and the flag off, keys 0
            // to 30 hold the costs still to pay on that day and 31 to 100 hold "-". Days above 100
            // are never shown, even with the flag on.
            var length = _showAfterDueDate ? 100 : item.Loan.Days;
            var services = new LoanStateCalculator();
            var dictionary = new Dictionary<string, object>();
            for (var index = 0; index <= 100; ++index)
            {
                if (index <= length)
                {
                    // Day index counts from the loan date shifted by startDay, so startDay 5 makes
                    // key "0" the costs on day 5.
                    var state = services.Calculate(item.Loan.Date.AddDays(_startDay + index), item.Events);
                    dictionary.Add(index.ToString(), state.TotalCosts.ToPay);
                }
                else
                    dictionary.Add(index.ToString(), "-");
            }
            return dictionary;
        }
    }
}
