namespace Ellenia.Pawnshop.Services.Model.Contracts
{
	using System;

	/// <summary>
	/// Sale settlement amount
	/// </summary>
	[Serializable]
	public class SaleSettlement
	{
		/// <summary>
		/// Gross amount of sale credit to pay
		/// </summary>
		public decimal SaleAmount { get; set; }

		/// <summary>
		/// Net amount of sale credit to pay
		/// </summary>
		public decimal SaleAmountNet { get; set; }

		/// <summary>
		/// Amount settled with loan
		/// </summary>
		public decimal RepaidLoan { get; set; }

		/// <summary>
		/// Amount settled with refund
		/// </summary>
		public decimal RefundedAmount { get; set; }

		/// <summary>
		/// Net fee amount settled with refund
		/// </summary>
		public decimal RefundedFee { get; set; }

		/// <summary>
		/// Total amount settled
		/// </summary>
		public decimal Settled => RepaidLoan + RefundedAmount + RefundedFee;

		/// <summary>
		/// Gets total amount to receive considering type
		/// </summary>
		/// <param name="type">Amount type to select - gross or net</param>
		/// <returns>Amount to receive</returns>
		public decimal Total(AmountType type)
		{
			// Anything other than AmountType.Net, including gross or an undefined enum value,
			// selects the gross SaleAmount.
			return type == AmountType.Net ? this.SaleAmountNet : this.SaleAmount;
		}

		/// <summary>
		/// Gets remaining amount to receive considering type
		/// </summary>
		/// <param name="type">Amount type to select - gross or net</param>
		/// <returns>Remaining amount to receive</returns>
		public decimal Remain(AmountType type)
		{
			// The same Settled total is subtracted for gross and net, and it is not clamped, so
			// overpayment gives a negative remainder. Example: SaleAmount 100, RepaidLoan 60,
			// RefundedAmount 30, RefundedFee 5 gives Settled 95 and Remain(gross) 5. With
			// SaleAmountNet 90, Remain(net) is -5.
			return this.Total(type) - this.Settled;
		}

		/// <summary>
		/// Taken amount surplus
		/// </summary>
		public decimal SurplusAmount { get; set; }

		/// <summary>
		/// Fee amount out of surplus
		/// </summary>
		public decimal SurplusFee { get; set; }

		/// <summary>
		/// Total amount available for refund regardless of refunds already made
		/// </summary>
		public decimal ToRefund => this.SurplusAmount - this.SurplusFee;

		/// <summary>
		/// Remaining amount to refund
		/// </summary>
		public decimal RemainToRefund => this.ToRefund - this.RefundedAmount;
	}
}
