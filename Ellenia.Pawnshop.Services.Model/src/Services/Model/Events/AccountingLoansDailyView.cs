/*
 * Holds one row of daily loan accounting, or a totals row when Date is null. Net and VAT amounts
 * are set from outside, while gross, total and income figures are worked out on each read. Gross
 * and total properties use lifted nullable addition, so one missing part makes them null. The
 * three income properties go through Sum instead, which skips missing parts.
 */
using System;
using System.Linq;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    [Serializable]
    public class AccountingLoansDailyView
    {

        public int Id { get; set; }

        public int IdCompany { get; set; }

        public DateTime? Date { get; set; }

        /// <summary>
        /// A null Date marks the summary row, which shows a fixed label instead of a date.
        /// </summary>
        public String Description { get { return Date.HasValue ? Date.Value.ToShortDateString() : "ŁĄCZNIE:"; } }

        // naliczone przed korektami

        public decimal? InterestNet { get; set; }

        public decimal? InterestVat { get; set; }

        /// <summary>
        /// Lifted addition: InterestNet 5 with InterestVat null gives null, not 5. The same holds
        /// for every Net plus Vat pair below.
        /// </summary>
        public decimal? Interest { get { return InterestNet + InterestVat; } }

        public decimal? InitialFeeNet { get; set; }

        public decimal? InitialFeeVat { get; set; }

        public decimal? InitialFee { get { return InitialFeeNet + InitialFeeVat; } }

        public decimal? ChargesNet { get; set; }

        public decimal? ChargesVat { get; set; }

        public decimal? Charges { get { return ChargesNet + ChargesVat; } }

        public decimal? FixedCostsNet { get; set; }

        public decimal? FixedCostsVat { get; set; }

        public decimal? FixedCosts { get { return FixedCostsNet + FixedCostsVat; } }

        public decimal? LatePaymentFeeNet { get; set; }

        public decimal? LatePaymentFeeVat { get; set; }

        public decimal? LatePayment { get { return LatePaymentFeeNet + LatePaymentFeeVat; } }

        /// <summary>
        /// Null if any of the five gross groups is null, since all of them are joined with lifted
        /// +.
        /// </summary>
        public decimal? TotalCosts { get { return FixedCosts + Charges + InitialFee + Interest + LatePayment; } }

        public decimal? TotalCostsNet { get { return FixedCostsNet + ChargesNet + InitialFeeNet + InterestNet + LatePaymentFeeNet; } }

        public decimal? TotalCostsVat { get { return FixedCostsVat + ChargesVat + InitialFeeVat + InterestVat + LatePaymentFeeVat; } }

        // sprzedaz

        public decimal? Alienation { get; set; }

        public decimal? Sales { get; set; }

        public decimal? SaleNet { get; set; }

        public decimal? SaleVat { get; set; }

        public decimal? Sale { get { return SaleNet + SaleVat; } }

        public decimal? ProfitNet { get; set; }

        public decimal? ProfitVat { get; set; }

        public decimal? Profit { get { return ProfitNet + ProfitVat; } }

        // pozastalosci

        public decimal? Surplus { get; set; }

        public decimal? SurplusFee { get; set; }

        public decimal? Refund { get; set; }

        // korekty

        public decimal? ShiftNet { get; set; }

        public decimal? ShiftVat { get; set; }

        public decimal? Shift { get { return ShiftNet + ShiftVat; } }

        public decimal? Income
        {
            get
            {
                // Refund and Shift are negated before summing. For example, Profit 10, TotalCosts
                // null, SurplusFee 2, Refund 3 and Shift null give 10 + 2 - 3 = 9.
                return Sum(Profit, TotalCosts, SurplusFee, Refund.HasValue ? -Refund.Value : (decimal?)null, Shift.HasValue ? -Shift.Value : (decimal?)null);
            }
        }

        public decimal? IncomeNet
        {
            get
            {
                // Subtracts the whole Refund and adds SurplusFee, neither of which has a net/VAT
                // split, while IncomeVat leaves both out.
                return Sum(ProfitNet, TotalCostsNet, SurplusFee, Refund.HasValue ? -Refund.Value : (decimal?)null, ShiftNet.HasValue ? -ShiftNet.Value : (decimal?)null);
            }
        }

        public decimal? IncomeVat
        {
            get
            {
                return Sum(ProfitVat, TotalCostsVat, ShiftVat.HasValue ? -ShiftVat.Value : (decimal?)null);
            }
        }

        private decimal? Sum(params decimal?[] amounts)
        {
            // Returns null only when every amount is null, so an all-missing row stays empty
            // rather than showing zero.
            if (!amounts.Any(a => a.HasValue)) return null;
            return amounts.Where(a => a.HasValue).Sum(a => (decimal)a);
        }

    }

}
