/*
 * StatusInfo pairs a status code with its label. MaxNonInterestCosts gathers the inputs for a cost
 * cap on a loan and derives the remaining allowed costs. It does this by passing its amount,
 * dates, flag and Limits to LoanState.MaxNonInterestCosts and then subtracting the costs already
 * used.
 */
using Ellenia.Pawnshop.Services.Model.Config;
using System;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    public class StatusInfo
    {
        public StatusInfo(int key, string value)
        {
            Key = key;
            Value = value;
        }

        public int Key { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// Returning the label lets the object show as plain text wherever it is converted to a
        /// string.
        /// </summary>
        public override string ToString()
        {
            return Value;
        }
    }

    public class MaxNonInterestCosts
    {
        public static DateTime StartCoronaDate = new DateTime(2020, 3, 31);
        public static DateTime EndCoronaDate = new DateTime(2021, 06, 30);
        public static DateTime Act_18_12_2022 = new DateTime(2022, 12, 18);

        public DateTime ContractDate { get; set; }

        public DateTime DueDate { get; set; }

        public DateTime Date { get; set; }

        public bool CalculateInFirsDay { get; set; }

        public bool NewRegulations { get; set; }

        public decimal FirstLoanIn120Days { get; set; }

        public string FirstLoanIn120DaysInfo { get; set; }

        public decimal CostsIn120Days { get; set; }

        public string CostsIn120DaysInfo { get; set; }

        public bool ManyLoans
        {
            // True whenever some info text about an earlier loan has been set, whatever
            // FirstLoanIn120Days holds.
            get { return !String.IsNullOrEmpty(FirstLoanIn120DaysInfo); }
        }

        public bool ManyCosts
        {
            get { return CostsIn120Days > 0; }
        }

        public decimal CurrentLoan { get; set; }

        public decimal CurrentLoanCosts { get; set; }

        public decimal UsedCosts
        {
            get { return CurrentLoanCosts + CostsIn120Days; }
        }

        public decimal Amount 
        {
            // The earlier loan's amount takes precedence when it is positive; otherwise the
            // current loan is used.
            get { return FirstLoanIn120Days > 0 ? FirstLoanIn120Days : CurrentLoan; }
        }

        public decimal CaclulatedCosts
        {
            get { return LoanState.MaxNonInterestCosts(Amount, ContractDate, DueDate, Date, Limits, CalculateInFirsDay); }
        }

        public decimal MaxCosts
        {
            // Never negative. For example, a calculated 500 with current costs 200 and earlier
            // costs 100 leaves 200; if 600 is already used, the result is 0.
            get { return Math.Max(0, CaclulatedCosts - UsedCosts); }
        }

        /// <summary>
        /// Starts as a new LoanLimits, so it is not null unless null is assigned.
        /// </summary>
        public LoanLimits Limits { get; set; } = new LoanLimits();
    }
}
