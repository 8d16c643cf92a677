/*
 * Splits a payment across a loan's parts: capital, initial fee, interest, charges, fixed costs and
 * late payment fee. Each non-capital share is divided into net and VAT. The first GetAmounts
 * overload feeds one total through an ordered chain of Settle methods chosen from Settings; each
 * step caps its share at what is still due and passes the rest on. The other two overloads take
 * amounts the caller has already split. All Settle methods add into one PaymentAmounts object, use
 * GetAmount to cap a share and use CalculateVat for VAT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Settings = Ellenia.Pawnshop.Services.Model.Config.Settings;

namespace Ellenia.Pawnshop.Services.Model
{
    public class PaymentCalculator
    {
        readonly Settings _settings;

        public PaymentCalculator(Settings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// Builds the chain. Capital comes first when the payment ends the loan or
        /// CapitalBeforeCharges is set, and last otherwise. Between them come initial fee, interest
        /// and charges in the configured order, then fixed costs and late payment fee. A
        /// SettlementOrder value outside the switch leaves only SettleLoan in the chain.
        /// </summary>
        public PaymentAmounts GetAmounts(LoanState state, decimal total, bool endingPayment)
        {
            var funcs = new List<Func<LoanState, PaymentAmounts, decimal, decimal>>();
            if (endingPayment || _settings.CapitalBeforeCharges)
                funcs.Add(SettleLoan);

            switch (_settings.DefaultSettlementOrder)
            {
                case SettlementOrder.InitialFeeInterestCharges:
                    funcs.AddRange(new Func<LoanState, PaymentAmounts, decimal, decimal>[]
                    {
                        SettleInitialFee,
                        SettleInterest,
                        SettleCharges,
                        SettleFixedCosts,
                        SettleLatePaymentFee
                    });
                    break;
                
                case SettlementOrder.InitialFeeChargesInterest:
                    funcs.AddRange(new Func<LoanState, PaymentAmounts, decimal, decimal>[]
                    {
                        SettleInitialFee,
                        SettleCharges,
                        SettleInterest,
                        SettleFixedCosts,
                        SettleLatePaymentFee
                    });
                    break;
                
                case SettlementOrder.InterestInitialFeeCharges:
                    funcs.AddRange(new Func<LoanState, PaymentAmounts, decimal, decimal>[]
                    {
                        SettleInterest,
                        SettleInitialFee,
                        SettleCharges,
                        SettleFixedCosts,
                        SettleLatePaymentFee
                    });
                    break;

                case SettlementOrder.InterestChargesInitialFee:
                    funcs.AddRange(new Func<LoanState, PaymentAmounts, decimal, decimal>[]
                    {
                        SettleInterest,
                        SettleCharges,
                        SettleInitialFee,
                        SettleFixedCosts,
                        SettleLatePaymentFee
                    });
                    break;

                case SettlementOrder.ChargesInitialFeeInterest:
                    funcs.AddRange(new Func<LoanState, PaymentAmounts, decimal, decimal>[]
                    {
                        SettleCharges,
                        SettleInitialFee,
                        SettleInterest,
                        SettleFixedCosts,
                        SettleLatePaymentFee
                    });
                    break;

                case SettlementOrder.ChargesInterestInitialFee:
                    funcs.AddRange(new Func<LoanState, PaymentAmounts, decimal, decimal>[]
                    {
                        SettleCharges,
                        SettleInterest,
                        SettleInitialFee,
                        SettleFixedCosts,
                        SettleLatePaymentFee
                    });
                    break;
            }

            if (!endingPayment && !_settings.CapitalBeforeCharges)
                funcs.Add(SettleLoan);

            var payment = new PaymentAmounts();
            // Each step takes the remaining amount and returns what it did not use, so earlier
            // steps are served first.
            foreach (var k in funcs)
                total = k(state, payment, total);

            // With AutoSettleOverpaid, a step whose due is negative settles a negative share and
            // so raises the remainder. The second pass lets earlier steps take that freed money.
            // Parts already paid in full take nothing more, because payment already holds their
            // share.
            if (total > 0)
            {
                foreach (var k in funcs)
                    total = k(state, payment, total);

                // Money left after both passes goes to charges. VAT is then recomputed once on the
                // whole charges gross rather than per share. Example at rate 23: 10.00 net plus
                // 2.30 VAT, with 0.50 left, gives gross 12.80, VAT 2.39 and net 10.41.
                if (total > 0)
                {
                    // other
                    var gross = total + payment.ChargesNet + payment.ChargesVat;
                    payment.ChargesVat = CalculateVat(gross, payment.ChargesVatRate);
                    payment.ChargesNet = gross - payment.ChargesVat;
                }
            }

            return payment;
        }

        /// <summary>
        /// Settles each part from its own amount. Each share is capped by what is still due, and
        /// whatever a part cannot take is dropped, not passed on.
        /// </summary>
        public PaymentAmounts GetAmounts(LoanState state, decimal loan, decimal interest, decimal initialFee, decimal charges, decimal fixedCosts, decimal latePaymentFee)
        {
            var payment = new PaymentAmounts();
            SettleLoan(state, payment, loan);
            SettleInterest(state, payment, interest);
            SettleInitialFee(state, payment, initialFee);
            SettleCharges(state, payment, charges);
            SettleFixedCosts(state, payment, fixedCosts);
            SettleLatePaymentFee(state, payment, latePaymentFee);
            return payment;
        }

        /// <summary>
        /// Capital and interest come separately, and one non-interest amount is spread over initial
        /// fee, charges and, when fixedCosts is null, fixed costs. When fixedCosts is given, fixed
        /// costs are paid only from it. The late payment fee is never settled here.
        /// </summary>
        public PaymentAmounts GetAmounts(LoanState state, decimal loan, decimal interest, decimal nonInterest, decimal? fixedCosts = null)
        {
            var payment = new PaymentAmounts();
            SettleLoan(state, payment, loan);
            SettleInterest(state, payment, interest);
            if (fixedCosts != null)
                SettleFixedCosts(state, payment, fixedCosts.Value);

            // A negative amount reduces charges before the initial fee, and a positive one pays
            // the initial fee first. A negative share survives GetAmount only under
            // AutoSettleOverpaid.
            if (nonInterest < 0)
            {
                nonInterest = SettleCharges(state, payment, nonInterest);
                nonInterest = SettleInitialFee(state, payment, nonInterest);
            }
            else
            {
                nonInterest = SettleInitialFee(state, payment, nonInterest);
                nonInterest = SettleCharges(state, payment, nonInterest);
            }
            if (fixedCosts == null)
                nonInterest = SettleFixedCosts(state, payment, nonInterest);
            // Leftover goes to charges with VAT recomputed on the whole gross, as in the
            // single-total overload.
            if (nonInterest > 0)
            {
                // other
                var gross = nonInterest + payment.ChargesNet + payment.ChargesVat;
                payment.ChargesVat = CalculateVat(gross, payment.ChargesVatRate);
                payment.ChargesNet = gross - payment.ChargesVat;
            }

            return payment;
        }

        /// <summary>
        /// Due is state's ToPay minus what payment already holds. The origin rate is copied from
        /// settings, while VAT is taken at the payment's InitialFeeVatRate.
        /// </summary>
        decimal SettleInitialFee(LoanState state, PaymentAmounts payment, decimal amount)
        {
            var settled = GetAmount(amount, state.InitialFee.ToPay - payment.InitialFee);
            payment.InitialFeeOriginVatRate = _settings.VatInitialFee;
            var vat = CalculateVat(settled, payment.InitialFeeVatRate);
            // Net and VAT both grow by this step's share only, so across passes net plus VAT stays
            // equal to the gross settled.
            payment.InitialFeeVat += vat;
            payment.InitialFeeNet += settled - vat;
            amount -= settled;
            return amount;
        }

        /// <summary>
        /// Same pattern as SettleInitialFee, for interest; charges, fixed costs and late payment
        /// fee below follow it too.
        /// </summary>
        decimal SettleInterest(LoanState state, PaymentAmounts payment, decimal amount)
        {
            var settled = GetAmount(amount, state.Interest.ToPay - payment.Interest);
            payment.InterestOriginVatRate = _settings.VatInterest;
            var vat = CalculateVat(settled, payment.InterestVatRate);
            payment.InterestVat += vat;
            payment.InterestNet += settled - vat;
            amount -= settled;
            return amount;
        }

        decimal SettleCharges(LoanState state, PaymentAmounts payment, decimal amount)
        {
            var settled = GetAmount(amount, state.Charges.ToPay - payment.Charges);
            payment.ChargesOriginVatRate = _settings.VatCharges;
            var vat = CalculateVat(settled, payment.ChargesVatRate);
            payment.ChargesVat += vat;
            payment.ChargesNet += settled - vat;
            amount -= settled;
            return amount;
        }

        decimal SettleFixedCosts(LoanState state, PaymentAmounts payment, decimal amount)
        {
            var settled = GetAmount(amount, state.FixedCosts.ToPay - payment.FixedCosts);
            payment.FixedCostsOriginVatRate = _settings.VatFixedCosts;
            var vat = CalculateVat(settled, payment.FixedCostsVatRate);
            payment.FixedCostsVat += vat;
            payment.FixedCostsNet += settled - vat;
            amount -= settled;
            return amount;
        }

        decimal SettleLatePaymentFee(LoanState state, PaymentAmounts payment, decimal amount)
        {
            var settled = GetAmount(amount, state.LatePaymentFee.ToPay - payment.LatePaymentFee);
            payment.LatePaymentFeeOriginVatRate = _settings.VatLatePaymentFee;
            var vat = CalculateVat(settled, payment.LatePaymentFeeVatRate);
            payment.LatePaymentFeeVat += vat;
            payment.LatePaymentFeeNet += settled - vat;
            amount -= settled;
            return amount;
        }

        /// <summary>
        /// Capital carries no VAT, so the settled share is added to Loan as is.
        /// </summary>
        decimal SettleLoan(LoanState state, PaymentAmounts payment, decimal amount)
        {
            var settled = GetAmount(amount, state.Amount.ToPay - payment.Loan);
            payment.Loan += settled;
            amount -= settled;
            return amount;
        }

        /// <summary>
        /// Takes out the VAT already inside a gross amount, with vatRate in percent, rounded to
        /// cents half away from zero. Example: 123.00 at rate 23 gives 23.00.
        /// </summary>
        decimal CalculateVat(decimal gross, decimal vatRate)
        {
            return Math.Round(gross - gross / (1 + 0.01M * vatRate), 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Example: 50 available and 30 due gives 30. With due -5 it gives -5 under
        /// AutoSettleOverpaid, which raises the remainder to 55; otherwise it gives 0.
        /// </summary>
        decimal GetAmount(decimal amount, decimal toPay)
        {
            decimal settled = Math.Min(amount, toPay);
            if (!_settings.AutoSettleOverpaid)
                settled = Math.Max(0, settled);
            return Math.Round(settled, 2, MidpointRounding.AwayFromZero);
        }
    }
}
