/*
 * Splits a paid total into a withdrawal part and an advance part. The withdrawal part is capped at
 * the withdrawal plus overdue withdrawal still to pay, and the advance part at the advance still
 * to pay. GetAmounts fills the withdrawal first and GetFinalAmounts fills the advance first. Each
 * settle step writes into one shared PurchasePaymentAmounts and returns what remains. Any surplus
 * is added to the withdrawal, and its VAT is worked out again on the new gross.
 */
using System;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Settings = Ellenia.Pawnshop.Services.Model.Config.Settings;

namespace Ellenia.Pawnshop.Services.Model.Helpers
{
    public class PurchasePaymentCalculator
    {
        private readonly Settings _settings;

        public PurchasePaymentCalculator(Settings settings)
        {
            _settings = settings;
        }

        public PurchasePaymentAmounts GetAmounts(PurchaseState state, decimal total)
        {
            var payment = new PurchasePaymentAmounts();
            total = SettleWithdrawal(state, payment, total);
            total = SettleAdvance(state, payment, total);

            // Example: total 500, withdrawal due 100 and advance due 300 leave 100, so the
            // withdrawal gross becomes 200 and VAT and net are recalculated on 200; a zero or
            // negative remainder leaves the settled amounts as they are.
            if (total > 0)
            {
                var gross = total + payment.Withdrawal;
                payment.WithdrawalVat = CalculateVat(gross, payment.WithdrawalVatRate);
                payment.WithdrawalNet = gross - payment.WithdrawalVat;
            }

            return payment;
        }

        public PurchasePaymentAmounts GetFinalAmounts(PurchaseState state, decimal total)
        {
            var payment = new PurchasePaymentAmounts();

            total = SettleAdvance(state, payment, total);
            total = SettleWithdrawal(state, payment, total);

            if (total > 0)
            {
                var gross = total + payment.Withdrawal;
                payment.WithdrawalVat = CalculateVat(gross, payment.WithdrawalVatRate);
                payment.WithdrawalNet = gross - payment.WithdrawalVat;
            }

            return payment;
        }

        private decimal SettleAdvance(PurchaseState state, PurchasePaymentAmounts payment, decimal amount)
        {
            // Clamped between zero and the advance due, then rounded to cents; the rounded value
            // is subtracted, so any fraction beyond cents stays in the remainder.
            payment.Advance = decimal.Round(Math.Max(0, Math.Min(amount, state.Advance.ToPay)), 2, MidpointRounding.AwayFromZero);
            amount -= payment.Advance;
            return amount;
        }

        private decimal SettleWithdrawal(PurchaseState state, PurchasePaymentAmounts payment, decimal amount)
        {
            var value = decimal.Round(Math.Max(0, Math.Min(amount, state.Withdrawal.ToPay + state.WithdrawalOverdue.ToPay)), 2, MidpointRounding.AwayFromZero);
            // A negative configured VAT rate is treated as zero.
            payment.WithdrawalVatRate = Math.Max(0, _settings.VatWithdrawal);
            payment.WithdrawalVat = CalculateVat(value, payment.WithdrawalVatRate);
            payment.WithdrawalNet = value - payment.WithdrawalVat;
            amount -= value;
            return amount;
        }

        private decimal CalculateVat(decimal gross, decimal vatRate)
        {
            // Extracts the VAT contained in a gross amount: gross 123 at rate 23 gives 123 / 1.23
            // = 100, so the VAT is 23.00.
            return decimal.Round(gross - gross / (1 + 0.01m * vatRate), 2, MidpointRounding.AwayFromZero);
        }
    }
}
