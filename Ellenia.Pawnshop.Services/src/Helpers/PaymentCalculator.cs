/*
 * Splits a payment into principal and cost components against the balances in a LoanState, and
 * separates the VAT contained in each gross part. The first GetAmounts overload spreads a single
 * total in an order chosen by settings. The other overloads take per-component amounts. Each
 * Settle step caps its share at what is still owed, writes gross, VAT and net into a
 * PaymentAmounts, and returns the unspent remainder for the next step. Money left once every step
 * has run is folded into charges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Pawnshop.Services.Helpers;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Services.Helpers
{
    /// <summary>
    /// Holds one payment broken down by component. Each component's gross total is its net part
    /// plus its VAT part.
    /// </summary>
    public class PaymentAmounts
    {
        public decimal Loan { get; set; }

        public decimal InterestNet { get; set; }
        public decimal InterestVat { get; set; }
        public decimal InterestVatRate { get; set; }
        public decimal Interest { get { return InterestNet + InterestVat; } }

        public decimal InitialFeeNet { get; set; }
        public decimal InitialFeeVat { get; set; }
        public decimal InitialFeeVatRate { get; set; }
        public decimal InitialFee { get { return InitialFeeNet + InitialFeeVat; } }

        public decimal ChargesNet { get; set; }
        public decimal ChargesVat { get; set; }
        public decimal ChargesVatRate { get; set; }
        public decimal Charges { get { return ChargesNet + ChargesVat; } }

        public decimal FixedCostsNet { get; set; }
        public decimal FixedCostsVat { get; set; }
        public decimal FixedCostsRate { get; set; }
        public decimal FixedCosts { get { return FixedCostsNet + FixedCostsVat; } }

        public decimal Total { get { return Loan + TotalCosts; } }
        public decimal TotalCosts { get { return Charges + InitialFee + Interest + FixedCosts; } }

        /// <summary>
        /// Sums charges and the initial fee, adding fixed costs only when asked. Interest and
        /// principal are never included.
        /// </summary>
        public decimal GetNonInterestCosts(bool fixedCosts) { return Charges + InitialFee + (fixedCosts ? FixedCosts : 0); }
    }
}

namespace Ellenia.Pawnshop.Services.Helpers
{
    public class PaymentCalculator
    {
        private Ellenia.Pawnshop.Services.Model.Settings _settings;

        public PaymentCalculator(Ellenia.Pawnshop.Services.Model.Settings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// An ending payment clears principal before any costs. Otherwise principal is paid last,
        /// from whatever the costs leave.
        /// </summary>
        public PaymentAmounts GetAmounts(LoanState state, decimal total, bool endingPayment)
        {
            var actions = new List<Func<LoanState, PaymentAmounts, decimal, decimal>>();

            if (endingPayment)
            { actions.Add(SettleLoan); }

            // Values 0–5 choose the order of initial fee, interest and charges, with fixed costs
            // always last among the costs. Any other value adds no cost steps, so only principal
            // is settled.
            switch (_settings.DefaultSettlementOrder)
            {
                case 0: actions.AddRange(new Func<LoanState, PaymentAmounts, decimal, decimal>[] { SettleInitialFee, SettleInterest, SettleCharges, SettleFixedCosts }); break;
                case 1: actions.AddRange(new Func<LoanState, PaymentAmounts, decimal, decimal>[] { SettleInitialFee, SettleCharges, SettleInterest, SettleFixedCosts }); break;
                case 2: actions.AddRange(new Func<LoanState, PaymentAmounts, decimal, decimal>[] { SettleInterest, SettleInitialFee, SettleCharges, SettleFixedCosts }); break;
                case 3: actions.AddRange(new Func<LoanState, PaymentAmounts, decimal, decimal>[] { SettleInterest, SettleCharges, SettleInitialFee, SettleFixedCosts }); break;
                case 4: actions.AddRange(new Func<LoanState, PaymentAmounts, decimal, decimal>[] { SettleCharges, SettleInitialFee, SettleInterest, SettleFixedCosts }); break;
                case 5: actions.AddRange(new Func<LoanState, PaymentAmounts, decimal, decimal>[] { SettleCharges, SettleInterest, SettleInitialFee, SettleFixedCosts }); break;
            }

            if (!endingPayment)
            { actions.Add(SettleLoan); }

            var amounts = new PaymentAmounts();
            foreach (var action in actions)
            {
                total = action(state, amounts, total);

                // Steps after the break never run, so their fields, VAT rates included, stay at 0.
                if (total <= 0)
                    break;
            }

            // Any remainder left after every step is added to the charges gross, and VAT is split
            // out again. Example: 121 of charges at 21% plus a 10 remainder gives a gross of 131,
            // VAT of 22.74 and net of 108.26. When no step ran for charges, the rate is 0 and the
            // whole remainder is net.
            if (total > 0)
            {
                var gross = total + amounts.ChargesNet + amounts.ChargesVat;
                amounts.ChargesVat = CalculateVat(gross, amounts.ChargesVatRate);
                amounts.ChargesNet = gross - amounts.ChargesVat;
            }

            return amounts;
        }

        /// <summary>
        /// Each component is settled from its own amount and capped at what is owed. Any excess is
        /// discarded rather than moved to another component.
        /// </summary>
        public PaymentAmounts GetAmounts(LoanState state, decimal loan, decimal interest, decimal initialFee, decimal charges, decimal fixedCosts)
        {
            var amounts = new PaymentAmounts();
            SettleLoan(state, amounts, loan);
            SettleInterest(state, amounts, interest);
            SettleInitialFee(state, amounts, initialFee);
            SettleCharges(state, amounts, charges);
            SettleFixedCosts(state, amounts, fixedCosts);
            return amounts;
        }

        /// <summary>
        /// Principal and interest come from their own amounts. nonInterest covers the initial fee,
        /// then charges, then fixed costs, unless fixedCosts is given, in which case fixed costs
        /// are settled separately and left out of the loop.
        /// </summary>
        public PaymentAmounts GetAmounts(LoanState state, decimal loan, decimal interest, decimal nonInterest, decimal? fixedCosts = null)
        {
            var amounts = new PaymentAmounts();
            SettleLoan(state, amounts, loan);
            SettleInterest(state, amounts, interest);

            if (fixedCosts != null)
                SettleFixedCosts(state, amounts, fixedCosts.Value);

            var actions = new List<Func<LoanState, PaymentAmounts, decimal, decimal>>(new Func<LoanState, PaymentAmounts, decimal, decimal>[] { SettleInitialFee, SettleCharges });

            if (fixedCosts == null)
                actions.Add(SettleFixedCosts);

            foreach (var action in actions)
            {
                nonInterest = action(state, amounts, nonInterest);

                if (nonInterest <= 0)
                    break;
            }

            // As in the first overload, an unused remainder is added to charges, and VAT is
            // recomputed on the combined gross.
            if (nonInterest > 0)
            {
                var gross = nonInterest + amounts.ChargesNet + amounts.ChargesVat;
                amounts.ChargesVat = CalculateVat(gross, amounts.ChargesVatRate);
                amounts.ChargesNet = gross - amounts.ChargesVat;
            }
            return amounts;
        }




        /// <summary>
        /// The share is min(amount, owed), floored at 0 and rounded to cents. A negative configured
        /// VAT rate is treated as 0. The four cost Settle methods follow this pattern, and each
        /// overwrites its fields instead of adding to them.
        /// </summary>
        private decimal SettleInitialFee(LoanState state, PaymentAmounts payment, decimal amount)
        {
            var initialFee = Math.Round(Math.Max(0, Math.Min(amount, state.InitialFee.ToPay)), 2, MidpointRounding.AwayFromZero);
            payment.InitialFeeVatRate = Math.Max(0, _settings.VatInitialFee);
            payment.InitialFeeVat = CalculateVat(initialFee, payment.InitialFeeVatRate);
            payment.InitialFeeNet = initialFee - payment.InitialFeeVat;
            amount -= initialFee;
            return amount;
        }

        private decimal SettleInterest(LoanState state, PaymentAmounts payment, decimal amount)
        {
            var interest = Math.Round(Math.Max(0, Math.Min(amount, state.Interest.ToPay)), 2, MidpointRounding.AwayFromZero);
            payment.InterestVatRate = Math.Max(0, _settings.VatInterest);
            payment.InterestVat = CalculateVat(interest, payment.InterestVatRate);
            payment.InterestNet = interest - payment.InterestVat;
            amount -= interest;
            return amount;
        }

        private decimal SettleCharges(LoanState state, PaymentAmounts payment, decimal amount)
        {
            var charges = Math.Round(Math.Max(0, Math.Min(amount, state.Charges.ToPay)), 2, MidpointRounding.AwayFromZero);
            payment.ChargesVatRate = Math.Max(0, _settings.VatCharges);
            payment.ChargesVat = CalculateVat(charges, payment.ChargesVatRate);
            payment.ChargesNet = charges - payment.ChargesVat;
            amount -= charges;
            return amount;
        }

        private decimal SettleFixedCosts(LoanState state, PaymentAmounts payment, decimal amount)
        {
            var fixedCosts = Math.Round(Math.Max(0, Math.Min(amount, state.FixedCosts.ToPay)), 2, MidpointRounding.AwayFromZero);
            payment.FixedCostsRate = Math.Max(0, _settings.VatFixedCosts);
            payment.FixedCostsVat = CalculateVat(fixedCosts, payment.FixedCostsRate);
            payment.FixedCostsNet = fixedCosts - payment.FixedCostsVat;
            amount -= fixedCosts;
            return amount;
        }

        /// <summary>
        /// Principal carries no VAT, so only the capped, rounded share is recorded.
        /// </summary>
        private decimal SettleLoan(LoanState state, PaymentAmounts payment, decimal amount)
        {
            payment.Loan = Math.Round(Math.Max(0, Math.Min(amount, state.Amount.ToPay)), 2, MidpointRounding.AwayFromZero);
            amount -= payment.Loan;
            return amount;
        }

        private T[] GetTable<T>(params T[] t)
        {
            return t;
        }

        /// <summary>
        /// Extracts the VAT already included in a gross amount, with the rate given in percent: 121
        /// at 21 gives 121 − 121/1.21 = 21.00.
        /// </summary>
        private decimal CalculateVat(decimal gross, decimal vatRate)
        {
            return Math.Round(gross - (gross / (1 + 0.01m * vatRate)), 2, MidpointRounding.AwayFromZero);
        }
    }
}
