using System;
using System.Collections.Generic;
using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    /// <summary>
    /// What a loan owes and has paid on a date, as <see cref="LoanStateCalculator"/> works it out.
    /// </summary>
    [Serializable]
    public class LoanState
    {
        public LoanState()
        {
            Amount = new Settlement();
            InitialFee = new Settlement();
            Interest = new Settlement();
            Charges = new Settlement();
            FixedCosts = new Settlement();
            LatePaymentFee = new Settlement();
            Sale = new SaleSettlement();
            Installments = new List<Installment>();
        }

        public DateTime Date { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime DueDate { get; set; }
        /// <summary>From this date on the loan is overdue.</summary>
        public DateTime OverdueDate { get; set; }
        /// <summary>Overdue part of the capital of an instalment loan; null for other loans.</summary>
        public decimal? Overdue { get; set; }
        /// <summary>Some events fall after the date and are left out.</summary>
        public bool NotAllIncluded { get; set; }

        public Settlement Amount { get; set; }
        public Settlement InitialFee { get; set; }
        public Settlement Interest { get; set; }
        public Settlement Charges { get; set; }
        public Settlement FixedCosts { get; set; }
        public Settlement LatePaymentFee { get; set; }

        public Settlement TotalCostsWithoutLatePaymentFee => InitialFee + Interest + Charges + FixedCosts;
        public Settlement TotalCosts => TotalCostsWithoutLatePaymentFee + LatePaymentFee;
        public Settlement TotalWithoutLatePaymentFee => Amount + TotalCostsWithoutLatePaymentFee;
        public Settlement Total => Amount + TotalCosts;

        public SaleSettlement Sale { get; set; }
        public IList<Installment> Installments { get; set; }
        public decimal Overpaid { get; set; }

        public decimal MaxNonInterest { get; set; }
        public bool MaxNonInterestExceeded { get; set; }
        public bool MaxNonInterestLimited { get; set; }

        private IEnumerable<Settlement> All => new[] { Amount, InitialFee, Interest, Charges, FixedCosts, LatePaymentFee };

        /// <summary>
        /// A closed loan owes nothing more: what is due becomes what was paid.
        /// </summary>
        public void SetDue2Paid()
        {
            foreach (var settlement in All)
            {
                settlement.Due = settlement.Paid;
            }
        }

        /// <summary>
        /// Initial fee and charges, with the fixed costs when other costs count too.
        /// </summary>
        public Settlement GetNonInterestCosts(bool includeOther)
        {
            return includeOther ? InitialFee + Charges + FixedCosts : InitialFee + Charges;
        }

        /// <summary>
        /// Statutory cap of the non-interest costs: LoanPercent of the amount plus LoanPercentOnYear
        /// for each year of the days from the contract date to date, at most TotalPercent (or
        /// TotalPercentShortTerm when the contract runs no more than ShortTermMargin days).
        /// Limits default to those in force on the contract date.
        /// </summary>
        public static decimal MaxNonInterestCosts(decimal amount, DateTime contractDate, DateTime dueDate, DateTime date, LoanLimits limits, bool calculateInFirstDay)
        {
            limits = limits ?? LoanLimits.Default(contractDate);
            var firstDay = calculateInFirstDay ? 1 : 0;
            var days = Math.Max(0, (date.Date - contractDate.Date).Days) + firstDay;
            var term = (dueDate.Date - contractDate.Date).Days + firstDay;
            var daysInYear = DateTime.IsLeapYear(contractDate.Year) ? 366m : 365m;

            var percent = limits.LoanPercent + limits.LoanPercentOnYear * days / daysInYear;
            var maxPercent = term <= limits.ShortTermMargin ? limits.TotalPercentShortTerm : limits.TotalPercent;

            return Math.Round(0.01m * amount * Math.Min(percent, maxPercent), 2, MidpointRounding.AwayFromZero);
        }
    }
}
