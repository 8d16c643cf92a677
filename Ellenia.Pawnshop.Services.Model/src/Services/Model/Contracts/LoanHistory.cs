/*
 * Extends the contract history with a LoanState and, for installment loans, sets each
 * installment's status from the total amount paid so far.
 */
using System;
using System.Collections.Generic;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    [Serializable]
    public class LoanHistory : ContractHistory
    {
        public LoanHistory()
        {
            State = new LoanState();
        }

        /// <summary>
        /// The constructor reads Loan right away, so the events must contain a Loan contract.
        /// Installments are walked in list order against a running paid balance. Those that are
        /// neither paid nor overdue keep their existing Status.
        /// </summary>
        public LoanHistory(IList<Event> events, LoanState state) : base(events)
        {
            State = state;

            if (Loan.Type == LoanType.Installment)
            {
                var paidTotal = state.Total.Paid;
                foreach (var installment in Loan.Installments)
                {
                    if (paidTotal >= installment.TotalInstallment || Loan.Status == ContractStatus.Archived)
                    {
                        installment.Status = InstallmentStatus.Paid; // opłacona
                    }
                    else if (installment.Date < state.Date)
                    {
                        installment.Status = InstallmentStatus.Overdue; // przeterminowana
                    }
                    // For example, with 150 paid and installments of 100: the first is marked paid
                    // and 50 remains; the second gets 50 < 100, is marked overdue if its date is
                    // before the state date, and leaves -50.
                    paidTotal -= installment.TotalInstallment;
                    // Once the payments are used up and an installment falls due after the state
                    // date, the walk stops and later installments stay untouched. Archived loans
                    // never stop, so all their installments are marked paid.
                    if (Loan.Status != ContractStatus.Archived && paidTotal <= 0 && installment.Date > state.Date)
                    {
                        break; // jeśli już uregulowane i dalszy termin to kończymy
                    }
                }
            }
        }

        public LoanState State { get; private set; }

        public Loan Loan
        {
            get { return Contract as Loan; }
        }
    }
}
