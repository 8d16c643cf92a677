/*
 * A dialog model that recomputes loan cost figures whenever either date, the loan or the payment
 * changes. Each of those four setters stores its value and then calls OnCalculate. OnCalculate
 * refreshes Duration, sets Costs and asks the events service for the Rrso figure, which it shows
 * with a percent sign.
 */
using System;
using System.Diagnostics;
using System.Linq.Expressions;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.View;
using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class CalculatorViewModel : DialogModel<object>
    {
        public CalculatorViewModel()
            : base(new CalculatorView())
        {
            // Setting each date runs OnCalculate, so the events service must be reachable by the
            // time this dialog is constructed.
            DateFrom = DateTime.Today;
            DateTo = DateTime.Today;

            ShowArticleCommand = new DelegateCommand(OnShowArticle);
        }

        public DelegateCommand ShowArticleCommand { get; set; }

        public void OnShowArticle()
        {
            Process.Start("http://vendor.example/lombard-wiecej/lombard-czym-jest-rrso.html");
        }

        private void OnCalculate()
        {
            // Duration has no backing field and is derived from both dates, so its change notice
            // has to be raised here by hand.
            OnPropertyChanged(() => Duration);

            // Example: Loan 1000 and Payment 1100 give Costs 100, while a payment below the loan
            // gives 0 rather than a negative value.
            Costs = Math.Max(0, Payment - Loan);

            var result = ServiceLocator.GetService<IEventsService>().CalculateRRSO(DateFrom, DateTo, Loan, Payment);
            Rrso = string.Format("{0} %", result);
        }

        private DateTime _dateFrom;
        public DateTime DateFrom
        {
            get { return _dateFrom; }
            set
            {
                SetProperty(ref _dateFrom, value, () => DateFrom);
                OnCalculate();
            }
        }

        private DateTime _dateTo;
        public DateTime DateTo
        {
            get { return _dateTo; }
            set
            {
                SetProperty(ref _dateTo, value, () => DateTo);
                OnCalculate();
            }
        }

        public string Duration
        {
            // Counts whole days, truncated toward zero, and a DateTo before DateFrom yields a
            // negative count.
            get { return string.Format("{0} dni", (int)(DateTo - DateFrom).TotalDays); }
        }

        private decimal _loan;
        public decimal Loan
        {
            get { return _loan; }
            set
            {
                SetProperty(ref _loan, value, () => Loan);
                OnCalculate();
            }
        }

        private decimal _payment;
        public decimal Payment
        {
            get { return _payment; }
            set
            {
                SetProperty(ref _payment, value, () => Payment);
                OnCalculate();
            }
        }

        private decimal _costs;
        public decimal Costs
        {
            get { return _costs; }
            set { SetProperty(ref _costs, value, () => Costs); }
        }

        private string _rrso;
        public string Rrso
        {
            get { return _rrso; }
            set { SetProperty(ref _rrso, value, () => Rrso); }
        }
    }
}
