/*
 * Checks PurchaseStateCalculator on one purchase, alone or followed by a payment, evaluated ten
 * days after the purchase starts.
 */
using System;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Xunit;

namespace Ellenia.Pawnshop.Services.Model.Tests
{
    public class PurchaseStateCalculatorTests
    {
        private static readonly DateTime Start = new DateTime(2024, 1, 1);

        [Fact]
        public void ABuyBackEarnsItsRateAndADailyProfit()
        {
            var purchase = new Purchase
            {
                Date = Start, Amount = 1000, Type = PurchaseType.Sale, StartRedemptionDate = Start.AddDays(30),
                RedemptionProfitRate = 10, RedemptionProfitDailyRate = 0.1m
            };

            var state = new PurchaseStateCalculator().Calculate(Start.AddDays(10), new Event[] { purchase });

            // Profit on day 10 is 10% of 1000, which is 100, plus 0.1% of 1000 a day for 10 days,
            // which is 10; the value is 1000 + 110.
            Assert.Equal(100m + 10m, state.CurrentProfit);
            Assert.Equal(1110m, state.CurrentValue);
        }

        [Fact]
        public void AWithdrawalPaymentRepaysTheAdvanceThenTheChargesAndKeepsTheRest()
        {
            var purchase = new Purchase
            {
                Date = Start, Amount = 1000, Type = PurchaseType.Withdraw, ChargeKind = WithdrawalChargeKind.Regular,
                StartRedemptionDate = Start.AddDays(30), RedemptionProfitRate = 5, RedemptionProfit = 50, RedemptionProfitDailyRate = 0.1m
            };
            // The payment covers the 1000 advance and puts 80 toward the withdrawal charge.
            var payment = new PurchasePayment { Date = Start.AddDays(10), Advance = 1000, WithdrawalNet = 80 };

            var state = new PurchaseStateCalculator().Calculate(Start.AddDays(10), new Event[] { purchase, payment });

            Assert.Equal(0m, state.Advance.ToPay);
            // Charges paid are the fixed 50 plus 10 days at 0.1% of 1000, 60 in all; the remaining
            // 20 of the 80 is counted as overpaid.
            Assert.Equal(50m + 10m, state.Withdrawal.Paid);
            Assert.Equal(20m, state.Overpay);
        }
    }
}
