/*
 * Holds one row of a purchase listing, with flat contract and customer fields and personal data
 * read through AuthorizedAccess keyed by IdCustomer. Derived members compute overdue state, day
 * counts and type text from Status, Type and RedemptionDate. StatusDesc relies on a static builder
 * shared by every row, and only InvertMark raises PropertyChanged.
 */
using System;
using System.ComponentModel;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Security;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
	[Serializable]
	public class PurchaseView : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public int Id { get; set; }
		public int IdCompany { get; set; }
		public string Symbol { get; set; }
		public Number ContractNo { get; set; }
		public string FullNumber => ContractNo?.ToFullString(Symbol);
		public int IdCustomer { get; set; }
		/// <summary>
		/// Raw values stay in backing fields, and every read of the four personal fields passes
		/// through AuthorizedAccess; a null value stays null.
		/// </summary>
		private string _customer;
		public string Customer
		{
			get => _customer?.AuthorizedAccess(IdCustomer);
			set => _customer = value;
		}
		public string Plenipotentiary { get; set; }
		private string _pesel;
		public string Pesel
		{
			get => _pesel?.AuthorizedAccess(IdCustomer);
			set => _pesel = value;
		}
		public string DocType { get; set; }
		private string _docNumber;
		public string DocNumber
		{
			get => _docNumber?.AuthorizedAccess(IdCustomer);
			set => _docNumber = value;
		}
		public string Phone { get; set; }
		private string _address;
		public string Address
		{
			get => _address?.AuthorizedAccess(IdCustomer);
			set => _address = value;
		}
		/// <summary>
		/// Built from the filtered getters, so the combined text gets the same access handling; an
		/// empty address gives the name alone.
		/// </summary>
		public string CustomerAndAddress => string.IsNullOrEmpty(Address) ? Customer : $"{Customer}\n{Address}";
		public DateTime? Date { get; set; }
		public DateTime? StatusDate { get; set; }
		public DateTime? AlienationDate { get; set; }
		public decimal Amount { get; set; }
		public string Description { get; set; }
		public bool HasThings => Id != 0;
		public int Mark { get; set; }
		/// <summary>
		/// Toggles Mark between 0 and count: with count 3, a mark of 3 becomes 0 and any other mark
		/// becomes 3; the notification lets bound views refresh.
		/// </summary>
		public void InvertMark(int count)
		{
			Mark = Mark == count ? 0 : count;
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Mark"));
		}
		public bool Sold { get; set; }
		public DateTime? RedemptionDate { get; set; }
		public DateTime? StartRedemptionDate { get; set; }
		public decimal? RedemptionProfit { get; set; }
		public decimal? RedemptionValue { get; set; }
		public int OverdueDays { get; set; }
		public int Type { get; set; }
		public int Status { get; set; }
		public int Count { get; set; }
		/// <summary>
		/// Unlike Purchase.IsOverDue, a row already in Overdue status is also checked against
		/// today.
		/// </summary>
		public bool IsOverDue()
		{
			if (Status == ContractStatus.Current || Status == ContractStatus.Overdue)
				if (RedemptionDate.HasValue)
					return RedemptionDate.Value < DateTime.Today;

			return false;
		}

		public bool IsOverDue(int days)
		{
			if (Status == ContractStatus.Current || Status == ContractStatus.Overdue)
				if (RedemptionDate.HasValue)
					return RedemptionDate.Value.AddDays(days) < DateTime.Today;

			return false;
		}
		public bool Prolonged { get; set; }
		/// <summary>
		/// Static and shared by all rows; until it is assigned, StatusDesc returns null, and the
		/// stored Status is passed without reclassification.
		/// </summary>
		public static PurchaseStatusBuilder StatusBuilder { get; set; }
		public StatusInfo StatusDesc => StatusBuilder?.GetPurchaseStatusDesc(Status, RedemptionDate ?? DateTime.MaxValue, Prolonged);
		/// <summary>
		/// Truncated whole days past the redemption date, e.g. 5 for a date five days before today;
		/// null unless the status is Overdue and the date has passed.
		/// </summary>
		public int? OverdueDaysDesc => (Status == ContractStatus.Overdue) && RedemptionDate.HasValue && RedemptionDate.Value < DateTime.Today 
			? (int)(DateTime.Today - RedemptionDate.Value).TotalDays 
			: (int?)null;
		public string TypeDesc
		{
			get
			{
				switch(Type)
				{
					case Purchase.STANDARD:
						return "Standardowa";
					case Purchase.REDEMPTION:
						return "Z prawem odkupu";
					case Purchase.PRELIMINARY:
						return "Przedwstępna";
					case Purchase.RESERVATION:
						return "Z rezerwacją";
					default:
						return "";
				}
			}
		}
		/// <summary>
		/// Redeemed or Nullity contracts report TransactionStateKind.Standard; all others report
		/// their Type value.
		/// </summary>
		public int StateKind => Status != ContractStatus.Redeemed && Status != ContractStatus.Nullity ? Type : TransactionStateKind.Standard;
		public int CustomerStatus { get; set; }
		public decimal ThingsValue { get; set; }
	}
}
