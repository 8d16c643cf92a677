/*
 * Checks how PaymentCalculator.GetAmounts divides one paid amount over what a loan owes. Owing
 * builds a LoanState with only the capital, initial fee and interest amounts due set.
 */
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Xunit;

namespace Ellenia.Pawnshop.Services.Model.Tests
{
    public class PaymentCalculatorTests
    {
        private static LoanState Owing(decimal amount, decimal initialFee, decimal interest)
        {
            var state = new LoanState();
            state.Amount.Due = amount;
            state.InitialFee.Due = initialFee;
            state.Interest.Due = interest;
            return state;
        }

        [Fact]
        public void CostsArePaidInTheSettlementOrderBeforeTheCapital()
        {
            var settings = new Settings { DefaultSettlementOrder = SettlementOrder.InterestInitialFeeCharges };

            // Paying 40 against 30 interest and 50 initial fee: interest takes 30 first, the fee
            // gets the remaining 10, and nothing reaches the capital.
            var payment = new PaymentCalculator(settings).GetAmounts(Owing(1000, 50, 30), 40, false);

            Assert.Equal(30m, payment.InterestNet);
            Assert.Equal(10m, payment.InitialFeeNet);
            Assert.Equal(0m, payment.Loan);
        }

        [Fact]
        public void EachCostIsSplitIntoNetAndVatAndTheRestGoesToCharges()
        {
            var settings = new Settings { VatInitialFee = 23 };

            // With 23% VAT on the initial fee, 123 gross splits into 100 net and 23 VAT; 1200 less
            // 123 and the 1000 capital leaves 77, which is booked as charges.
            var payment = new PaymentCalculator(settings).GetAmounts(Owing(1000, 123, 0), 1200, false);

            Assert.Equal(100m, payment.InitialFeeNet);
            Assert.Equal(23m, payment.InitialFeeVat);
            Assert.Equal(1000m, payment.Loan);
            Assert.Equal(77m, payment.ChargesNet);
            Assert.Equal(1200m, payment.Total);
        }
    }
}
