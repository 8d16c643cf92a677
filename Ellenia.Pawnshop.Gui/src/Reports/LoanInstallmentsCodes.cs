/*
 * Maps one installment to named values: its date, day count, Loan value and the interest, capital
 * and total parts of the payment. It passes "raty" to the base class.
 */
using Ellenia.Core.Gui;
using Ellenia.Core.Gui.Reports;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using System.Collections.Generic;

namespace Ellenia.Pawnshop.Gui.Reports
{
	public class LoanInstallmentsCodes : Codes<Installment>
	{
		public LoanInstallmentsCodes()
			: base("raty")
		{
		}

		protected override IDictionary<string, object> GetCodes(Installment item)
		{
			return new Dictionary<string, object>
			{
				{ "data", item.Date },
				{ "dni", item.Days },
				{ "kapital", item.Loan },
				{ "spl_odsetki", item.InterestInstallment },
				{ "spl_kapital", item.CapitalInstallment },
				{ "spl_razem", item.TotalInstallment },
			};
		}
	}
}
