/*
 * Carries contract counts for one customer. TotalCount adds the overdue and current counts, so 2
 * overdue and 3 current give 5.
 */
using System;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    [Serializable]
    public class ContractInfo
    {
        public int CustomerId { get; set; }

        public int OverdueContractCount { get; set; }

        public int CurrentContractCount { get; set; }

        public int TotalCount
        {
            get { return OverdueContractCount + CurrentContractCount; }
        }
    }
}
