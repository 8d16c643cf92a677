/*
 * Holds one payment's split into capital and five cost kinds, each with net, VAT and a VAT rate.
 * Gross amounts and totals are derived from those parts, so only the net and VAT parts need
 * setting.
 */
using System;

namespace Ellenia.Pawnshop.Services.Model
{
	public class PaymentAmounts
	{
		public decimal Loan { get; set; }

		public decimal InterestNet { get; set; }
		public decimal InterestVat { get; set; }
		public decimal InterestOriginVatRate { get; set; }
		/// <summary>
		/// A negative origin rate is reported as 0; the origin value itself is kept.
		/// </summary>
		public decimal InterestVatRate => Math.Max(0, InterestOriginVatRate);
		public decimal Interest => InterestNet + InterestVat;

		public decimal InitialFeeNet { get; set; }
		public decimal InitialFeeVat { get; set; }
		public decimal InitialFeeOriginVatRate { get; set; }
		public decimal InitialFeeVatRate => Math.Max(0, InitialFeeOriginVatRate);
		public decimal InitialFee => InitialFeeNet + InitialFeeVat;

		public decimal ChargesNet { get; set; }
		public decimal ChargesVat { get; set; }
		public decimal ChargesOriginVatRate { get; set; }
		public decimal ChargesVatRate => Math.Max(0, ChargesOriginVatRate);
		public decimal Charges => ChargesNet + ChargesVat;

		public decimal FixedCostsNet { get; set; }
		public decimal FixedCostsVat { get; set; }
		public decimal FixedCostsOriginVatRate { get; set; }
		public decimal FixedCostsVatRate => Math.Max(0, FixedCostsOriginVatRate);
		public decimal FixedCosts => FixedCostsNet + FixedCostsVat;

		public decimal LatePaymentFeeNet { get; set; }
		public decimal LatePaymentFeeVat { get; set; }
		public decimal LatePaymentFeeOriginVatRate { get; set; }
		public decimal LatePaymentFeeVatRate => Math.Max(0, LatePaymentFeeOriginVatRate);
		public decimal LatePaymentFee => LatePaymentFeeNet + LatePaymentFeeVat;

		/// <summary>
		/// Total adds the capital to all five gross cost amounts.
		/// </summary>
		public decimal Total => Loan + TotalCosts;
		public decimal TotalCosts => Charges + InitialFee + Interest + FixedCosts + LatePaymentFee;

		/// <summary>
		/// Charges plus the initial fee, and fixed costs too when asked; interest and late fees are
		/// never included.
		/// </summary>
		public decimal GetNonInterestCosts(bool fixedCosts)
		{
			return fixedCosts ? Charges + InitialFee + FixedCosts : Charges + InitialFee;
		}
	}
}
