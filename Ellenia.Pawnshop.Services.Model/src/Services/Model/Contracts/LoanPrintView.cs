/*
 * LoanPrintView is one row of the loan register printout. It holds loan figures as plain
 * properties and the customer's personal data in private fields. Those fields are returned only
 * through AuthorizedAccess, keyed by IdCustomer. The gross sale, cost and profit amounts are
 * derived from nullable net and VAT parts. A shared static StatusBuilder turns the status, due
 * date and prolongation flag into the status text. Only the totals and Mark raise PropertyChanged,
 * so a bound view refreshes after those change but not after the other setters.
 */
using System;
using System.ComponentModel;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Security;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    /// <summary>
    /// Row of the loan register printout (read-only view) with the costs, payments and sale of
    /// the loan. It has the filter columns of <see cref="LoanView"/>.
    /// </summary>
    [Serializable]
    public class LoanPrintView : INotifyPropertyChanged
    {
        /// <summary>Shared by all rows; StatusDesc is null until it is set.</summary>
        public static LoanStatusBuilder StatusBuilder { get; set; }

        /// <summary>
        /// These fields hold the values exactly as set. The getters filter them on every read, so
        /// reading them before IdCustomer is set passes the wrong customer id.
        /// </summary>
        private string _name, _pesel, _docNumber, _phone, _address, _mailingAddress;
        private decimal? _totalAmount, _totalCosts;

        public int Id { get; set; }
        public int IdCompany { get; set; }
        public int IdCustomer { get; set; }
        public Number ContractNo { get; set; }
        /// <summary>
        /// When the field is null, the null-conditional operator returns null without calling
        /// AuthorizedAccess.
        /// </summary>
        public string Name { get => _name?.AuthorizedAccess(IdCustomer); set => _name = value; }
        public string Pesel { get => _pesel?.AuthorizedAccess(IdCustomer); set => _pesel = value; }
        public string DocType { get; set; }
        public string DocNumber { get => _docNumber?.AuthorizedAccess(IdCustomer); set => _docNumber = value; }
        public string Phone { get => _phone?.AuthorizedAccess(IdCustomer); set => _phone = value; }
        public string Address { get => _address?.AuthorizedAccess(IdCustomer); set => _address = value; }
        public string MailingAddress { get => _mailingAddress?.AuthorizedAccess(IdCustomer); set => _mailingAddress = value; }
        public string Plenipotentiary { get; set; }
        public string Description { get; set; }
        public string Insurance { get; set; }
        public string Events { get; set; }
        public string Pawns { get; set; }
        public int Type { get; set; }
        public int Status { get; set; }
        public int OverdueDays { get; set; }
        public bool Prolonged { get; set; }
        public bool Sold { get; set; }
        public int Mark { get; set; }
        public int Count { get; set; }

        public DateTime? Date { get; set; }
        public DateTime? DueDate { get; set; }
        public DateTime? AlienationDate { get; set; }
        public DateTime? PaidDate { get; set; }
        public DateTime? SaleDate { get; set; }
        public DateTime? StatusDate { get; set; }
        public DateTime? RefundDate { get; set; }

        public decimal Amount { get; set; }
        public decimal Costs { get; set; }
        public decimal? InitialFee { get; set; }
        public decimal? Interest { get; set; }
        public decimal? Charges { get; set; }
        public decimal? RealCostsNet { get; set; }
        public decimal? RealCostsVat { get; set; }
        public decimal? PaidAmount { get; set; }
        public decimal? EstimatedValue { get; set; }
        public decimal? SaleAmountNet { get; set; }
        public decimal? SaleAmountVat { get; set; }
        public decimal? ProfitNet { get; set; }
        public decimal? ProfitVat { get; set; }

        /// <summary>Null when either part is null, as in PurchasePrintView.</summary>
        public decimal? RealCosts => RealCostsNet + RealCostsVat;
        /// <summary>
        /// This is lifted decimal addition, so 100 + null gives null, not 100.
        /// </summary>
        public decimal? SaleAmount => SaleAmountNet + SaleAmountVat;
        public decimal? Profit => ProfitNet + ProfitVat;

        /// <summary>Totals and their label, set on the summary rows of the printout.</summary>
        public decimal? TotalAmount
        {
            get => _totalAmount;
            // PropertyChanged is raised on every set, even when the value has not changed.
            set { _totalAmount = value; OnPropertyChanged(nameof(TotalAmount)); }
        }

        public decimal? TotalCosts
        {
            get => _totalCosts;
            set { _totalCosts = value; OnPropertyChanged(nameof(TotalCosts)); }
        }

        public string SummaryDesc { get; set; }

        /// <summary>
        /// This is recomputed on each read. A row with no due date passes DateTime.MaxValue in its
        /// place, and the result is null while StatusBuilder is unset.
        /// </summary>
        public StatusInfo StatusDesc => StatusBuilder?.GetLoanStatusDesc(Status, DueDate ?? DateTime.MaxValue, Prolonged);

        public void InvertMark()
        {
            // Any mark other than 1 becomes 1, so 0 gives 1, 1 gives 0 and 2 gives 1.
            Mark = Mark == 1 ? 0 : 1;
            OnPropertyChanged(nameof(Mark));
        }

        /// <summary>
        /// The handler is copied before it is invoked, so the call still works when there are no
        /// subscribers.
        /// </summary>
        private void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
