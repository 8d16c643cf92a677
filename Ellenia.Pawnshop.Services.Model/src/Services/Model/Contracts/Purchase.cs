/*
 * Models a purchase contract whose Type picks one of four agreement kinds. Its redemption fields
 * drive the overdue checks, day counts and status text. Computed members compare RedemptionDate
 * with today or with the inherited Date and StatusDate. GetPurchaseStatusDesc first turns a
 * current contract into overdue or redeemable, then hands the result to PurchaseStatusBuilder.
 */
using System;
using System.Collections.Generic;
using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
	[Serializable]
	public class Purchase : Contract
	{
		public const int STANDARD = 1;
		public const int REDEMPTION = 2;
		public const int PRELIMINARY = 3;
		public const int RESERVATION = 4;

		public Purchase()
		{
			ContractType = ContractType.Purchase;
		}
		
		public decimal Amount { get; set; }
		public decimal ThingsValue { get; set; }
		public int Type { get; set; }
		public int ChargeKind { get; set; }
		public DateTime? StartRedemptionDate { get; set; }
		public DateTime? RedemptionDate { get; set; }
		public decimal? RedemptionProfitRate { get; set; }
		public decimal? RedemptionProfit { get; set; }
		public decimal? RedemptionPrecent => RedemptionProfit / Amount;
		public decimal? RedemptionValue => Amount + RedemptionProfit;
		public decimal? RedemptionMinProfit { get; set; }
		public decimal? RedemptionProfitDailyRate { get; set; }
		public decimal? RedemptionOverdueProfitDailyRate { get; set; }
		public decimal? AdvanceRate { get; set; }
		public decimal? FinalPayment { get; set; }
		public WithdrawalRates WithdrawalRates { get; set; }
		public int WithdrawalOverdueShift { get; set; }
		

		/// <summary>
		/// Only a contract in Current status can be overdue here; any other status or a missing
		/// RedemptionDate yields false.
		/// </summary>
		public bool IsOverDue()
		{
			if (Status == ContractStatus.Current)
				if (RedemptionDate.HasValue)
					return RedemptionDate.Value < DateTime.Today;

			return false;
		}

		/// <summary>
		/// Adds a grace period: with redemption on day 10 and days 3, this turns true from day 14
		/// onward.
		/// </summary>
		public bool IsOverDue(int days)
		{
			if (Status == ContractStatus.Current)
				if (RedemptionDate.HasValue)
					return RedemptionDate.Value.AddDays(days) < DateTime.Today;

			return false;
		}

		/// <summary>
		/// Whole days from the contract Date to RedemptionDate, e.g. 30 for a redemption set 30
		/// days after signing.
		/// </summary>
		public int? Days => RedemptionDate == null ? (int?)null : (RedemptionDate.Value - Date).Days;

		public int? LeftDays
		{
			get
			{
				if (RedemptionDate == null) return (int?)null;
				// Never negative: while current or overdue the distance is taken to today,
				// otherwise to StatusDate, so a redemption 5 days past or 5 days ahead both give
				// 5.
				return (IsCurrentOrOverdue 
					? RedemptionDate.Value > DateTime.Today ? RedemptionDate.Value - DateTime.Today : DateTime.Today - RedemptionDate.Value 
					: StatusDate > RedemptionDate.Value ? StatusDate - RedemptionDate.Value : RedemptionDate.Value - StatusDate).Days;
			}
		}
		public string TypeDesc
		{
			get
			{
				switch(Type)
				{
					case STANDARD:
						return "standardowa";
					case REDEMPTION:
						return "z prawem odkupu";
					case PRELIMINARY:
						return "przedwstępna";
					case RESERVATION:
						return "z rezerwacją";
					default:
						return "";
				}
			}
		}

		public StatusInfo GetPurchaseStatusDesc(IDictionary<int, string> overdueDays)
		{
			// A current contract with a redemption date becomes Overdue once that date is before
			// today, otherwise Redeemable; other statuses pass unchanged.
			var status = Status == ContractStatus.Current && RedemptionDate.HasValue
				             ? RedemptionDate < DateTime.Today ? ContractStatus.Overdue : ContractStatus.Redeemable
				             : Status;
			var builder = new PurchaseStatusBuilder(overdueDays);
			// A missing redemption date becomes DateTime.MaxValue, and differing start and current
			// redemption dates fill the slot where PurchaseView passes its Prolonged flag.
			return builder.GetPurchaseStatusDesc(status, RedemptionDate ?? DateTime.MaxValue,
				StartRedemptionDate != RedemptionDate);
		}

		/// <summary>
		/// Null for a blank plenipotentiary and for STANDARD or unknown types.
		/// </summary>
		public string PlenipotentiaryAuthorization => string.IsNullOrWhiteSpace(Plenipotentiary) ? null :
			Type == REDEMPTION ? $"Sprzedający upoważnia osobę: {Plenipotentiary} do odkupu towaru." :
			Type == PRELIMINARY ? $"Sprzedający upoważnia osobę: {Plenipotentiary} do odstąpienia od umowy i odbioru towaru." :
			Type == RESERVATION ? $"Sprzedający upoważnia osobę: {Plenipotentiary} do wykupu towaru na podstawie rezerwacji." :
			null;

		public override string ToString()
		{
			return $"Zawarcie {(Type == PRELIMINARY ? "przedwstępnej " : " ")}umowy kupna-sprzedaży";
		}
	}
}
