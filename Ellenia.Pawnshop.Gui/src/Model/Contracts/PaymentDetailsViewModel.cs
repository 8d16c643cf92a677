/*
 * Dialog model for splitting a loan payment into its components and checking each part against
 * what is still owed. Show takes the loan, its current state and the proposed amounts, copies each
 * amount into a property, and raises the dialog. Every component setter recomputes Total, so the
 * displayed sum follows any edit. OnValidate compares each component with the matching ToPay value
 * of LoanState, so LoanState must be set before validation runs; Show sets it first.
 */
namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    using Ellenia.Core.Gui.Model.Base;
    using Ellenia.Pawnshop.Gui.Properties;
    using Ellenia.Pawnshop.Services.Model;
    using Ellenia.Pawnshop.Services.Model.Contracts;
    using View.Contracts;

    public class PaymentDetailsViewModel : DialogModel
    {
        private LoanState _loanState;

        private decimal _amount;

        private decimal _interest;

        private decimal _initialFee;

        private decimal _charges;

        private decimal _fixedCosts;

        private decimal _latePaymentFee;

        private decimal _total;

         public PaymentDetailsViewModel()
            : base(new PaymentDetailsView())
         { }

        public bool Show(Loan loan, LoanState loanState, PaymentAmounts amounts)
        {
            // Loan is assigned first because OtherCostsLabel reads it; reading the label before
            // any Show call would dereference a null Loan.
            Loan = loan;
            LoanState = loanState;

            // amounts.Loan feeds Amount. Each assignment below recomputes Total, so Total passes
            // through partial sums and ends as the full sum after the last one.
            Amount = amounts.Loan;
            Interest = amounts.Interest;
            InitialFee = amounts.InitialFee;
            Charges = amounts.Charges;
            FixedCosts = amounts.FixedCosts;
            LatePaymentFee = amounts.LatePaymentFee;

            return Show();
        }

        protected override bool OnValidate(int page)
        {
            // Each check flags a component larger than its ToPay cap and names the cap in currency
            // format. For example, Interest 12 against Interest.ToPay 10 is rejected, while 10
            // passes. Negative values are not caught by these checks.
            Validate(() => Amount, x => x > LoanState.Amount.ToPay, string.Format("Spłacana kwota pożyczki nie może być większa od {0:c}.", LoanState.Amount.ToPay));
            Validate(() => Interest, x => x > LoanState.Interest.ToPay, string.Format("Spłacana kwota odetek nie może być większa od {0:c}.", LoanState.Interest.ToPay));
            Validate(() => InitialFee, x => x > LoanState.InitialFee.ToPay, string.Format("Spłacana kwota opł. manipulacyjnej nie może być większa od {0:c}.", LoanState.InitialFee.ToPay));
            Validate(() => Charges, x => x > LoanState.Charges.ToPay, string.Format("Spłacana kwota opł. dodatkowych nie może być większa od {0:c}.", LoanState.Charges.ToPay));
            Validate(() => FixedCosts, x => x > LoanState.FixedCosts.ToPay, string.Format("Spłacana kwota opł. windykacyjnych nie może być większa od {0:c}.", LoanState.FixedCosts.ToPay));
            Validate(() => LatePaymentFee, x => x > LoanState.LatePaymentFee.ToPay, string.Format("Spłacana kwota oplat po terminie nie może być większa od {0:c}.", LoanState.LatePaymentFee.ToPay));

            return base.OnValidate(page);
        }

        protected override bool OnSaving()
        {
            return base.OnSaving();
        }

        public Loan Loan { get; private set; }

        public LoanState LoanState
        {
            get { return _loanState; }
            set { SetProperty(ref _loanState, value, () => LoanState); }
        }

        public decimal Amount
        {
            get { return _amount; }
            set
            {
                SetProperty(ref _amount, value, () => Amount);
                SetTotal();
            }
        }

        public decimal Interest
        {
            get { return _interest; }
            set
            {
                SetProperty(ref _interest, value, () => Interest);
                SetTotal();
            }
        }

        public decimal InitialFee
        {
            get { return _initialFee; }
            set
            {
                SetProperty(ref _initialFee, value, () => InitialFee);
                SetTotal();
            }
        }

        public decimal Charges
        {
            get { return _charges; }
            set
            {
                SetProperty(ref _charges, value, () => Charges);
                SetTotal();
            }
        }

        public decimal FixedCosts
        {
            get { return _fixedCosts; }
            set
            {
                SetProperty(ref _fixedCosts, value, () => FixedCosts);
                SetTotal();
            }
        }

        public decimal LatePaymentFee
        {
            get { return _latePaymentFee; }
            set
            {
                SetProperty(ref _latePaymentFee, value, () => LatePaymentFee);
                SetTotal();
            }
        }

        public decimal Total
        {
            get { return _total; }
            set { SetProperty(ref _total, value, () => Total); }
        }

        public string OtherCostsLabel
        {
            get
            {
                // Only NewRegulations equal to false selects the other-charges label; any other
                // value selects the late-payment-fee label.
                return Loan.NewRegulations == false ? Resources.CONTRACT_LOAN_OTHER_CHARGES : Resources.CONTRACT_LOAN_LATE_PAYMENT_FEE;
            }
        }

        /// <summary>
        /// Sums all six components. For example, Amount 100, Interest 5, InitialFee 2, Charges 0,
        /// FixedCosts 0 and LatePaymentFee 3 give 110. A value written directly to Total lasts only
        /// until the next component changes.
        /// </summary>
        public void SetTotal()
        {
            Total = Amount + Interest + InitialFee + Charges + FixedCosts + LatePaymentFee;
        }
    }
}
