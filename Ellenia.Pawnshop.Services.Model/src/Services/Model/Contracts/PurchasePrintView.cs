/*
 * A serializable view of one purchase contract that holds contract, customer, redemption, sale and
 * tax values and derives display text from them. Customer personal fields are stored as given and
 * passed through AuthorizedAccess with IdCustomer on every read, so the stored value is never
 * returned directly. StatusDesc depends on the static StatusBuilder, which is shared by all
 * instances and must be assigned first or the description stays null. Change notifications are
 * raised only for Amount, TotalAmount, TotalCosts, the derived TotalToPay, and Mark when it is
 * flipped through InvertMark.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Security;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    [Serializable]
    public class PurchasePrintView : INotifyPropertyChanged
    {
        #region Properties

        public int Id { get; set; }

        public int IdCompany { get; set; }

        public string Symbol { get; set; }

        public Number ContractNo { get; set; }

        /// <summary>
        /// Null when ContractNo is null; otherwise the number is formatted together with Symbol.
        /// </summary>
        public string FullNumber { get { return ContractNo?.ToFullString(Symbol); } }

        public int IdCustomer { get; set; }

        private string _customer;
        public string Customer 
        { 
            // The check runs with the current IdCustomer at read time, so assigning IdCustomer
            // after this value still affects what is returned; a null value stays null.
            get{ return _customer?.AuthorizedAccess(IdCustomer); } 
            set{ _customer = value; }
        }

        public string Plenipotentiary { get; set; }

        private string _pesel;
        public string Pesel
        {
            get { return _pesel?.AuthorizedAccess(IdCustomer); }
            set { _pesel = value; }
        }

        public string DocType { get; set; }

        private string _docNumber;
        public string DocNumber
        {
            get { return _docNumber?.AuthorizedAccess(IdCustomer); }
            set { _docNumber = value; }
        }

        private string _phone;
        public string Phone
        {
            get { return _phone?.AuthorizedAccess(IdCustomer); }
            set { _phone = value; }
        }

        private string _address;
        public string Address
        {
            get { return _address?.AuthorizedAccess(IdCustomer); }
            set { _address = value; }
        }

        private string _mailingAddress;
        public string MailingAddress
        {
            get { return _mailingAddress?.AuthorizedAccess(IdCustomer); }
            set { _mailingAddress = value; }
        }

        public string CustomerAndAddress
        {
            get
            {
                // Uses the authorized getters of Address and Customer. An empty or null address
                // gives just the customer, while customer "A" and address "B" give "A\nB".
                return string.IsNullOrEmpty(Address) ? Customer : Customer + "\n" + Address;
            }
        }

        public decimal _amount;
        public decimal Amount
        {
            get { return _amount; }
            set { _amount = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Amount")); }
        }

        public string Description { get; set; }

        private string _things;
        public string Things
        {
            get
            {
                // Trailing whitespace is removed only on read; the stored value keeps it.
                return _things?.TrimEnd();
            }
            set
            {
                _things = value;
            }
        }

        /// <summary>
        /// Depends only on Id being nonzero, not on the contents of Things.
        /// </summary>
        public bool HasThings { get { return Id != 0; } }

        public int Mark { get; set; }

        public void InvertMark()
        {
            // Any value other than 1, such as 0 or 2, becomes 1, and 1 becomes 0. Setting Mark
            // directly raises no event; only this method does.
            Mark = Mark == 1 ? 0 : 1;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Mark"));
        }

        public bool Sold { get; set; }

        #region State

        public DateTime? RedemptionDate { get; set; }

        public DateTime? StartRedemptionDate { get; set; }

        public decimal? RedemptionProfit { get; set; }

        public decimal? RedemptionValue { get; set; }

        public int OverdueDays { get; set; }

        public int Type { get; set; }

        public int Status { get; set; }

        /// <summary>
        /// True only for status codes 1, 2 and 8.
        /// </summary>
        public bool IsCurrent { get { return new int[] { 1, 2, 8 }.Contains(Status); } }

        public static PurchaseStatusBuilder StatusBuilder { get; set; }

        /// <summary>
        /// A non-null SummaryDesc, even an empty one, takes precedence over the built status text.
        /// </summary>
        public string StatusDescString { get { return SummaryDesc ?? StatusDesc?.ToString(); } }

        public StatusInfo StatusDesc
        {
            get
            {
                // A missing redemption date is passed as DateTime.MaxValue. The last argument is
                // true when the start and current redemption dates differ, including when only one
                // of them is null.
                return StatusBuilder?.GetPurchaseStatusDesc(Status, RedemptionDate ?? DateTime.MaxValue, StartRedemptionDate != RedemptionDate);
            }
        }

        public int? OverdueDaysDesc
        {
            // Only status 2 with a redemption date before today yields a value. The cast
            // truncates, so a date 1.5 days before today's midnight gives 1.
            get { return Status == 2 && RedemptionDate.HasValue && RedemptionDate.Value < DateTime.Today ? (int)(DateTime.Today - RedemptionDate.Value).TotalDays : (int?)null; }
        }

        public string TypeDesc
        {
            get
            {
                switch (Type)
                {
                    case PurchaseType.Standard: return "Standardowa";
                    case PurchaseType.Repurchase: return "Z prawem odkupu";
                    case PurchaseType.Preliminary: return "Przedwstępna";
                    case PurchaseType.Deferred: return "Z rezerwacją";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Redeemed or sold contracts report the standard kind whatever their Type.
        /// </summary>
        public int StateKind { get { return Status == ContractStatus.Redeemed || Status == ContractStatus.Saled ? PurchaseType.Standard : Type; } }

        #endregion

        #region Sale

        public DateTime? SaleDate { get; set; }

        public decimal? SaleAmountNet { get; set; }

        public decimal? SaleAmountVat { get; set; }

        /// <summary>
        /// Lifted nullable addition: null if either part is null, and likewise for Profit.
        /// </summary>
        public decimal? SaleAmount { get { return SaleAmountNet + SaleAmountVat; } }

        public decimal? ProfitNet { get; set; }

        public decimal? ProfitVat { get; set; }

        public decimal? Profit { get { return ProfitNet + ProfitVat; } }

        #endregion Sale

        #region PCC

        /// <summary>
        /// Preliminary purchases take StatusDate, and every other type takes Date.
        /// </summary>
        public DateTime? PccDate { get { return Type == PurchaseType.Preliminary ? StatusDate : Date; } }

        public decimal PccAmount { get; set; }

        public decimal Pcc { get; set; }

        #endregion PCC

        public int CustomerStatus { get; set; }

        public decimal ThingsValue { get; set; }

        public decimal? TotalToPay 
        { 
            get 
            { 
                // Null when either total is null. Both setters below also announce TotalToPay so
                // that bound totals refresh.
                return TotalCosts + TotalAmount; 
            } 
        }

        private decimal? _totalAmount;
        public decimal? TotalAmount
        {
            get { return _totalAmount; }
            set { _totalAmount = value; 
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TotalAmount"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TotalToPay"));

            }
        }
        private decimal? _totalCosts;
        public decimal? TotalCosts
        {
            get { return _totalCosts; }
            set { _totalCosts = value; 
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TotalCosts"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TotalToPay"));
            }
        }

        public string SummaryDesc { get; set; }

        public DateTime? Date { get; set; }

        public DateTime? StatusDate { get; set; }

        public DateTime? AlienationDate { get; set; }

        #endregion Properties


        /// <summary>
        /// Raised with the property name as a string, so renaming a notifying property needs the
        /// literal changed too.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
