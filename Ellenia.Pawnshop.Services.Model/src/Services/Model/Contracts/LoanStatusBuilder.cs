using System;
using System.Collections.Generic;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    /// <summary>
    /// Status texts of loans, graded by overdue days like those of purchases; a loan in progress
    /// has status 1.
    /// </summary>
    public class LoanStatusBuilder : PurchaseStatusBuilder
    {
        public LoanStatusBuilder(IDictionary<int, String> overdueDays) : base(overdueDays)
        {
        }

        protected override int CurrentStatus => ContractStatus.Active;

        public override IDictionary<int, String> Statuses
        {
            get
            {
                var statuses = Contract.Statuses;
                AddOverdueStatuses(statuses);
                return statuses;
            }
        }

        public StatusInfo GetLoanStatusDesc(int status, DateTime dueDate, bool prolong) => GetPurchaseStatusDesc(status, dueDate, prolong);
    }
}
