using System.Collections.Generic;

using Ellenia.Core.Service.Model.Reports;

using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    /// <summary>
    /// Raty codes
    /// </summary>
    public class LoanInstallmentsCodes : Codes<Installment>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoanInstallmentsCodes"/> class.
        /// </summary>
        public LoanInstallmentsCodes()
            : base("raty")
        {
        }

        /// <summary>
        /// Gets the codes.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        protected override IDictionary<string, object> GetCodes(Installment item)
        {
            // One row of the repayment schedule; "kapital" takes the installment's Loan value, and
            // the interest and capital parts are printed alongside their total.
            return new Dictionary<string, object>
            {
                { "data", item.Date },
                { "dni", item.Days },
                { "kapital", item.Loan },
                { "spl_odsetki", item.InterestInstallment },
                { "spl_kapital", item.CapitalInstallment },
                { "spl_razem", item.TotalInstallment }
            };
        }
    }
}
