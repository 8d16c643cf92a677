/*
 * Builds a day-by-day table of one loan's outstanding total costs, recalculating the state from
 * the loan's events for each day.
 */
using Ellenia.Core.Gui.Reports;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using System.Collections.Generic;

namespace Ellenia.Pawnshop.Gui.Reports
{
	public class LoanStateCodes : Codes<LoanHistory>
	{
		private bool _showAfterDueDate;
		private int _startDay;

		public LoanStateCodes(bool showAfterDueDate, int startDay = 0)
			: base("st")
		{
			_showAfterDueDate = showAfterDueDate;
			_startDay = startDay;
		}

		protected override IDictionary<string, object> GetCodes(LoanHistory item)
		{
			// The keys always run from "0" to "100", 101 entries in all. Offsets up to Days, or
			// every offset when showAfterDueDate is set, hold TotalCosts.ToPay for Loan.Date plus
			// startDay plus i; the rest hold "-". For example, with Days 30, keys "31" to "100"
			// are "-".
			var days = _showAfterDueDate ? 100 : item.Loan.Days;
			var calculator = new LoanStateCalculator();

			var data = new Dictionary<string, object>();

			for (int i = 0; i <= 100; i++)
			{
				if (i <= days)
				{
					var date = item.Loan.Date.AddDays(_startDay + i);
					var state = calculator.Calculate(date, item.Events);
					data.Add(i.ToString(), state.TotalCosts.ToPay);
				}
				else
				{
					data.Add(i.ToString(), "-");
				}
			}

			return data;
		}
	}
}
