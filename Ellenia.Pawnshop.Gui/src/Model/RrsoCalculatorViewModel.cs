/*
 * Recomputes a loan's costs and RRSO whenever an input changes. Each setter of DateFrom, DateTo,
 * Loan and Payment stores its value and then calls OnCalculate, which announces Duration, sets
 * Costs and formats the result of LoanStateCalculator built from Global.Settings.
 */
using System;
using System.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Gui.View;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model;
using System.Diagnostics;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class RrsoCalculatorViewModel : DialogModel
    {
        private DateTime _dateFrom;
        private DateTime _dateTo;
        private decimal _loan;
        private decimal _payment;
        private decimal _costs;
        private string _rrso;

        public RrsoCalculatorViewModel()
            : base(new RrsoCalculatorView())
        {
            // Each default assignment already triggers a calculation, with Loan and Payment still
            // zero.
            DateFrom = DateTime.Today;
            DateTo = DateTime.Today.AddDays(30);
            ShowArticleCommand = new DelegateCommand(OnShowArticle);
        }

        public DelegateCommand ShowArticleCommand { get; set; }

        public void OnShowArticle()
        {
            try
            {
                // Opens the page with the system's default handler; a failure is shown as an
                // error.
                Process.Start("http://vendor.example/lombard-wiecej/lombard-czym-jest-rrso.html");
            }
            catch (Exception ex)
            {
                MessageBox.ShowError("Wystąpił błąd podczas otwierania strony internetowej", ex);
            }
        }

        private void OnCalculate()
        {
            OnPropertyChanged(() => Duration);

            // Clamped at zero: loan 1000 and payment 1100 give 100, while a payment of 900 gives
            // 0.
            Costs = Math.Max(0, Payment - Loan);

            var calculator = new LoanStateCalculator(Global.Settings);
            var rrso = calculator.CalculateRRSO(DateFrom, DateTo, Loan, Payment);
            Rrso = string.Format("{0} %", rrso);
        }

        public DateTime DateFrom
        {
            get { return _dateFrom; }
            set
            {
                SetProperty(ref _dateFrom, value, () => DateFrom);
                OnCalculate();
            }
        }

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
            // Has no backing field, so its change is raised only from OnCalculate; the cast drops
            // partial days and gives a negative count when DateTo is before DateFrom.
            get { return string.Format("{0} dni", (int)(_dateTo - _dateFrom).TotalDays); }
        }
        
        public decimal Loan
        {
            get { return _loan; }
            set
            {
                SetProperty(ref _loan, value, () => Loan);
                OnCalculate();
            } 
        }

        public decimal Payment
        {
            get { return _payment; }
            set
            {                
                SetProperty(ref _payment, value, () => Payment);
                OnCalculate();                
            }
        }

        public decimal Costs
        {
            get { return _costs; }
            set
            {
                // No recalculation here, since OnCalculate is what sets this value.
                SetProperty(ref _costs, value, () => Costs);                
            }
        }

        public string Rrso
        {
            get { return _rrso; }
            set { SetProperty(ref _rrso, value, () => Rrso); }
        }
    }    
}
