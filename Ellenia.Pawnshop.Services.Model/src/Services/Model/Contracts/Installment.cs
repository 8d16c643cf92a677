/*
 * Describes one scheduled installment of a contract.
 */
using System;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    [Serializable]
    public class Installment
    {
        public Installment()
        {
        }

        /// <summary>
        /// Links the installment to its contract and leaves every other field at its default.
        /// </summary>
        public Installment(Contract contract)
        {
            Contract = contract;
        }

        public int Id { get; set; }

        public Contract Contract { get; set; }

        public int Number { get; set; }

        public DateTime Date { get; set; }

        public int Days { get; set; }

        public decimal Loan { get; set; }

        public decimal CapitalInstallment { get; set; }

        public decimal InterestInstallment { get; set; }

        /// <summary>
        /// Sum of the capital and interest parts, for example 90 plus 10 gives 100. LoanHistory
        /// compares payments against this value.
        /// </summary>
        public decimal TotalInstallment
        {
            get { return CapitalInstallment + InterestInstallment; }
        }

        public int Status { get; set; }
    }
}
