/*
 * Checks the state LoanStateCalculator derives from a single loan event, built fresh by NewLoan
 * and evaluated on a chosen day with default Settings.
 */
using System;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Xunit;

namespace Ellenia.Pawnshop.Services.Model.Tests
{
    public class LoanStateCalculatorTests
    {
        // 1000 for 30 days at 0.1% a day (0.2% when overdue), initial fee 50.
        private static Loan NewLoan() => new Loan
        {
            Date = new DateTime(2024, 1, 1), DueDate = new DateTime(2024, 1, 31), StartDueDate = new DateTime(2024, 1, 31),
            Amount = 1000, InterestRate = 0.1m, OverdueInterestRate = 0.2m, InitialFeeType = 1, InitialFeeRate = 50,
            ChargesType = 1, Type = LoanType.Pawns
        };

        private static LoanState StateOn(DateTime date) => new LoanStateCalculator(new Settings()).Calculate(date, new Event[] { NewLoan() });

        [Fact]
        public void OwesCapitalInitialFeeAndDailyInterestOnTheDueDate()
        {
            var state = StateOn(new DateTime(2024, 1, 31));

            // Thirty days at 0.1% of 1000 is 1 a day, 30 in all; to pay is 1000 capital + 50
            // initial fee + 30 interest = 1080.
            Assert.Equal(30m, state.Interest.Due);
            Assert.Equal(1080m, state.Total.ToPay);
        }

        [Fact]
        public void DaysAfterTheDueDateEarnTheOverdueRate()
        {
            var state = StateOn(new DateTime(2024, 2, 10));

            // The overdue date is the loan's due date itself.
            Assert.Equal(new DateTime(2024, 1, 31), state.OverdueDate);
            // Ten days after the due date at 0.2% of 1000 add 2 a day, 20 on top of the regular
            // 30.
            Assert.Equal(30m + 10 * 2m, state.Interest.Due);
        }
    }
}
