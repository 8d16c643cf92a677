using System;
using System.ComponentModel;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Security;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    /// <summary>
    /// Row of the loan register (read-only view). Personal data pass the access check of the
    /// customer, as in <see cref="PurchaseView"/>.
    /// </summary>
    [Serializable]
    public class LoanView : INotifyPropertyChanged
    {
        /// <summary>Shared by all rows; StatusDesc is null until it is set.</summary>
        public static LoanStatusBuilder StatusBuilder { get; set; }

        private string _name, _pesel, _docNumber;

        public int Id { get; set; }
        public int IdCompany { get; set; }
        public int IdCustomer { get; set; }
        public Number ContractNo { get; set; }
        public string Name { get => _name?.AuthorizedAccess(IdCustomer); set => _name = value; }
        public string Pesel { get => _pesel?.AuthorizedAccess(IdCustomer); set => _pesel = value; }
        public string DocNumber { get => _docNumber?.AuthorizedAccess(IdCustomer); set => _docNumber = value; }
        public string Plenipotentiary { get; set; }
        public string Description { get; set; }
        public DateTime Date { get; set; }
        public DateTime? DueDate { get; set; }
        public DateTime? TermDate { get; set; }
        public DateTime? RefundDate { get; set; }
        public DateTime? AlienationDate { get; set; }
        public DateTime? StatusDate { get; set; }
        public decimal Amount { get; set; }
        public decimal Costs { get; set; }
        public int Type { get; set; }
        public int Status { get; set; }
        public int OverdueDays { get; set; }
        public bool Prolonged { get; set; }
        public bool Sold { get; set; }
        public int Mark { get; set; }
        public int Count { get; set; }

        public StatusInfo StatusDesc => StatusBuilder?.GetLoanStatusDesc(Status, DueDate ?? DateTime.MaxValue, Prolonged);

        /// <summary>The same mark clears it to 0, another one replaces it, as in PurchaseView.</summary>
        public void InvertMark(int mark)
        {
            Mark = Mark == mark ? 0 : mark;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Mark)));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
