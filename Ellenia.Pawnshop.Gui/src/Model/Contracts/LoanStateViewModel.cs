/*
 * Shows a loan's state as of a chosen date in a close-only dialog. Setting TypeOfDay sets Date.
 * Setting Date recomputes the state (Item) from the loan's history events and the elapsed-day text
 * in Days. Show(LoanHistory) assigns LoanHistory before TypeOfDay, because that chain reads the
 * loan.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Gui.View.Contracts;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    public class LoanStateViewModel : DialogModel<LoanState>
    {
        private int _typeOfDay;
        private DateTime _date;
        private string _days;

        public LoanStateViewModel()
            : base(new LoanStateView())
        {
            CancelText = "Zamknij";
            SaveVisible = false;
        }

        public bool Show(LoanHistory loanHistory)
        {
            LoanHistory = loanHistory;
            // SetDate and SetState run after SetProperty whether or not the value changed, so
            // reopening with the same day type still recomputes for the new loan.
            TypeOfDay = 0;
            return Show();
        }

        public LoanHistory LoanHistory { get; set; }
        public int LoanType { get { return (int)LoanHistory.Loan.Type; } }

        public int TypeOfDay
        {
            get { return _typeOfDay; }
            set
            {
                SetProperty(ref _typeOfDay, value, () => TypeOfDay);
                SetDate();
            }
        }

        public DateTime Date
        {
            get { return _date; }
            set
            {
                SetProperty(ref _date, value, () => Date);
                SetState();
            }
        }

        public string Days
        {
            get { return _days; }
            set { SetProperty(ref _days, value, () => Days); }
        }

        private void SetState()
        {
            var stateCalculator = new LoanStateCalculator(Global.Settings);
            Item = stateCalculator.Calculate(Date, LoanHistory.Events);
            // Example: loan dated on the 1st and Date on the 11th gives 10 days, or 11 when
            // interest counts from the first day. A Date before the loan date gives a negative
            // count, which is shown as 0.
            int days = (Date - LoanHistory.Loan.Date).Days;
            if (LoanHistory.Loan.InterestInFirstDay)
            {
                days++;
            }
            Days = string.Format("{0} dni", Math.Max(0, days));
        }

        /// <summary>
        /// Only 0 (today) and 1 (loan due date) are handled; any other value leaves Date and the
        /// computed state unchanged.
        /// </summary>
        private void SetDate()
        {
            if (TypeOfDay == 0)
            {
                Date = DateTime.Today;
            }
            else if (TypeOfDay == 1)
            {
                Date = LoanHistory.Loan.DueDate;
            }
        }

        /// <summary>
        /// The null-conditional access with ?? false falls back to the other-charges label when no
        /// LoanHistory is set yet.
        /// </summary>
        public string OtherCostsLabel { get { return LoanHistory?.Loan.NewRegulations ?? false ? Resources.CONTRACT_LOAN_LATE_PAYMENT_FEE : Resources.CONTRACT_LOAN_OTHER_CHARGES; } }
    }
}
