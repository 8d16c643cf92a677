/*
 * Serializable totals whose sums are computed on each read: Loans from current and overdue loans,
 * Things from alienations, inputs and purchases, and Total from both plus CashState.
 */
using System;

namespace Ellenia.Pawnshop.Services.Model
{
    [Serializable]
    public class Commitment
    {
        public decimal Loans 
        {
            get { return LoansCurrent + LoansOverdue; } 
        }

        public decimal LoansCurrent { get; set; }

        public decimal LoansOverdue { get; set; }

        public decimal Things 
        {
            get { return ThingsAlienations + ThingsInputs + ThingsPurchases; }
        }

        public decimal ThingsPurchases { get; set; }

        public decimal ThingsInputs { get; set; }

        public decimal ThingsAlienations { get; set; }

        public decimal CashState { get; set; }

        public decimal Total 
        {
            // Example: loans 100 current and 50 overdue, things 30 and cash 20 give Loans 150 and
            // Total 200.
            get { return Loans + Things + CashState; }
        }
    }
}
