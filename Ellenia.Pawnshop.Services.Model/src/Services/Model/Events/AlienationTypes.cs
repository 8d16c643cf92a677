/*
 * Declares AlienationTypes, four fixed integer codes from 0 to 3 naming combinations of loan,
 * costs and refund.
 */
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Core.Services.Model.Config;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    public enum AlienationTypes
    {
        LoanAndCosts = 0,

        Loan = 1,

        LoanAndRefund = 2,
        
        /// <summary>
        /// The only value that combines all three parts.
        /// </summary>
        LoanAndCostsAndRefund = 3
    }
}
