using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    /// <summary>
    /// Loan contract. Rates are percent per day; type 0 of the initial fee and of the charges is a
    /// percentage of the amount, type 1 a fixed amount (<see cref="LoanStateCalculator"/>).
    /// </summary>
    [Serializable]
    public class Loan : Contract
    {
        public Loan()
        {
            ContractType = ContractType.Loan;
            Installments = new List<Installment>();
            Guarantors = new List<Guarantor>();
        }

        public LoanType Type { get; set; }
        public decimal Amount { get; set; }
        public DateTime DueDate { get; set; }
        /// <summary>Due date of the contract before any prolongation.</summary>
        public DateTime StartDueDate { get; set; }
        public DateTime? TermDate { get; set; }
        public DateTime? RefundDate { get; set; }
        public DateTime? NextInstallmentDate { get; set; }
        public int? LastMonitDays { get; set; }
        public decimal PawnsEstimatedValue { get; set; }
        public int InitialFeeType { get; set; }
        public decimal InitialFeeRate { get; set; }
        public bool InitialFeeProportional { get; set; }
        public decimal InterestRate { get; set; }
        public decimal OverdueInterestRate { get; set; }
        public bool InterestInFirstDay { get; set; }
        public int ChargesType { get; set; }
        public decimal ChargesRate { get; set; }
        public decimal ChargesMin { get; set; }
        public int? PawnsLatePaymentFeeType { get; set; }
        public decimal? PawnsLatePaymentFee { get; set; }
        public decimal? PawnsAfterSaleFee { get; set; }
        public bool NewRegulations { get; set; }
        public LoanLimits Limits { get; set; }
        /// <summary>Costs of the contract term, as agreed when the loan was made.</summary>
        public decimal InitialFee { get; set; }
        public decimal Interest { get; set; }
        public decimal Charges { get; set; }
        public Customer Customer2 { get; set; }
        public IList<Installment> Installments { get; set; }
        public IList<Guarantor> Guarantors { get; set; }

        /// <summary>Texts of the contract printout, taken from the scheme when the loan is made.</summary>
        public string LoanDesc { get; set; }
        public string TypeMoreInfo { get; set; }
        public string NoPaymentInfo { get; set; }
        public string OtherChargesDesc { get; set; }
        public string ChargesDesc { get; set; }
        public string RrsoInfo { get; set; }

        public int Days => Math.Max(0, (DueDate - Date).Days);

        public decimal InterestRateByYear => Math.Round(InterestRate * Date.DaysInYear(), 2, MidpointRounding.AwayFromZero);
        public decimal OverdueInterestRateByYear => Math.Round(OverdueInterestRate * Date.DaysInYear(), 2, MidpointRounding.AwayFromZero);

        /// <summary>
        /// Charges type 2 holds an amount for the term, turned here into percent per day, as in
        /// Prolongate.RealChargesRate; other types return the stored rate.
        /// </summary>
        public decimal RealChargesRate => ChargesType != 2 ? ChargesRate : Amount == 0 || Days == 0 ? 0 : Charges / (0.01M * Amount * Days);

        public string TypeDesc
        {
            get
            {
                switch (Type)
                {
                    case LoanType.Pawns: return "zastaw";
                    case LoanType.Guarantors: return "poręczenie";
                    case LoanType.BillOfExchange: return "weksel";
                    case LoanType.Installment: return "raty";
                    default: return "";
                }
            }
        }

        public string GuarantorsDesc => string.Join(", ", Guarantors.Select(x => x.Customer?.Name));
        public string InstallmentDesc => string.Join("\n", Installments.Select(x => $"{x.Number}. {x.Date:d} - {x.TotalInstallment:N2} zł"));
        public string ThingsDescEstimatedWithoutQuantity => ThingsLines(x => $"- {x.Description} o wartości szacunkowej {x.EstimatedTotalValue:N2} zł");

        public string PlenipotentiaryAuthorization => string.IsNullOrWhiteSpace(Plenipotentiary) ? null :
            $"Pożyczkobiorca upoważnia osobę: {Plenipotentiary} do spłaty pożyczki i odbioru przedmiotu zastawu.";

        /// <summary>
        /// Only a loan in progress becomes overdue, the day after its due date (or the next
        /// instalment date).
        /// </summary>
        public bool IsOverDue(int days = 0)
        {
            return Status.IsOneOf(ContractStatus.Active, ContractStatus.Overdue) && (NextInstallmentDate ?? DueDate).AddDays(days) < DateTime.Today;
        }

        public StatusInfo GetLoanStatusDesc(IDictionary<int, string> overdueDays)
        {
            return new LoanStatusBuilder(overdueDays).GetLoanStatusDesc(Status, NextInstallmentDate ?? DueDate, DueDate != StartDueDate);
        }
    }
}
