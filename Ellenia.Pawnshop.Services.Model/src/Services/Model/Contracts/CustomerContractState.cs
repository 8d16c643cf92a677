/*
 * Summarises one group of a customer's contracts for display. ContractTypeDesc returns the loan
 * label only for ContractType.Loan, and the purchase-sale label for any other type. StatusDesc is
 * just the status number as text. Total adds Amount and Charge, so 100 plus 12 gives 112.
 */
using System;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    [Serializable]
    public class CustomerContractState
    {
        public ContractType ContractType { get; set; }

        public string ContractTypeDesc
        {
            get { return ContractType == ContractType.Loan ? "Umowa pożyczki" : "Umowa kupna sprzedaży"; }
        }

        public int Status { get; set; }

        public string StatusDesc
        {
            get { return Status.ToString(); }
        }

        public DateTime DueDate { get; set; }

        public decimal Amount { get; set; }

        public decimal Charge { get; set; }

        public int Count { get; set; }

        public decimal Total
        {
            get { return Amount + Charge; }
        }
    }
}
