/*
 * Turns one Installment into the named values of a single repayment-schedule row under the "raty"
 * prefix.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Services.Model.Reports 
{    
    public class LoanInstallmentsCodes : Codes<Installment> 
    {
        public LoanInstallmentsCodes() : base("raty")
        {
        }

        protected sealed override IDictionary<string, object> GetCodes(Installment item)
        {
            // Values are copied as is, and spl_razem is read from TotalInstallment rather than
            // summed here. A row therefore shows whatever total the Installment already holds.
            return new Dictionary<string, object>
            {
                {"data", item.Date},
                {"dni", item.Days},
                {"kapital", item.Loan },
                {"spl_odsetki", item.InterestInstallment },
                {"spl_kapital", item.CapitalInstallment },
                {"spl_razem", item.TotalInstallment }
            };
        }
    }
}
