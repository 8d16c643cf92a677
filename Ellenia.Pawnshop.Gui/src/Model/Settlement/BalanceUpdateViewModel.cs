/*
 * Records a dated correction to the cash balance, split into seven amount categories plus a
 * description, and shows a live net total while the user edits it. Each category setter stores its
 * value and then calls CalculateBalance, so the Balance property follows the current fields.
 * Validation checks the date against the company's last event and requires a description. Saving
 * copies the date, description and the seven categories onto the Balance item and stores it
 * through the events service. The displayed total itself is not copied onto the item.
 */
using System;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Gui.Model.Settlement
{
    /// <summary>
    /// Dialog that records a manual cash-balance correction split into categories; saving stores it
    /// and refreshes the main window's balance.
    /// </summary>
    public class BalanceUpdateViewModel : DialogModel<Balance>
    {
        /// <summary>
        /// The field is typed as the events service. It serves both the last-event-date lookup in
        /// validation and the save in OnSaving.
        /// </summary>
        private readonly IEventsService _contractService;
        private DateTime _date;
        private decimal _loans;
        private decimal _purchases;
        private decimal _payments;
        private decimal _sales;
        private decimal _supplements;
        private decimal _expenses;
        private decimal _refunds;
        private string _description;
        private decimal _balance;

        /// <summary>
        /// Starts from a new, empty Balance item, so every category begins at zero and the total
        /// shows 0.
        /// </summary>
        public BalanceUpdateViewModel()
            : this(new Balance())
        {
        }

        public BalanceUpdateViewModel(Balance item)
            : base(new View.Settlement.BalanceUpdateView())
        {
            _contractService = ServiceLocator.GetService<IEventsService>();
            Item = item;
            // Setting the date through the property, not the field, raises the change notification
            // for the view.
            Date = DateTime.Today;
        }

        /// <summary>
        /// Copies the edited values onto the item, stamps identity data, saves, then refreshes the
        /// main window balance; returning true lets the dialog close.
        /// </summary>
        protected override bool OnSaving()
        {
            Item.Date = Date;
            // The same text is used both as the registry description and as the item description.
            Item.RegDescription = Description;
            Item.Description = Description;
            Item.Loans = Loans;
            Item.Purchases = Purchases;
            Item.Payments = Payments;
            Item.Sales = Sales;
            Item.Supplements = Supplements;
            Item.Expenses = Expenses;
            Item.Refunds = Refunds;
            // The current user's name is stamped on the item just before it is handed to the
            // service.
            Item.SetIdentityData(PrincipalHelper.Identity.Name);
            _contractService.UpdateBalance(Item);
            // The refresh runs after the update, so the main window reads the balance that
            // includes this correction.
            MainWindowModel.Current.RefreshBalance();
            return true;
        }

        /// <summary>
        /// Neither check is skipped when the other fails, so both problems can be flagged on one
        /// pass.
        /// </summary>
        protected override bool OnValidate(int page)
        {
            // The correction cannot be dated earlier than the company's most recent recorded
            // event.
            Validate(() => Date, x => x < LastEventDate(), "Data operacji nie może być mniejsza od daty ostatnio wykonanej operacji.");
            // A description of only spaces counts as missing.
            Validate(() => Description, x => string.IsNullOrWhiteSpace(x), "Opis operacji jest wymagany.");
            return base.OnValidate(page);
        }

        private DateTime LastEventDate()
        {
            // The service is queried on every validation pass for the current company, so a newer
            // event recorded meanwhile is taken into account.
            return _contractService.GetLastEventDate(Global.IdCompany);
        }

        public DateTime Date
        {
            get { return _date; }
            set { SetProperty(ref _date, value, () => Date); }
        }

        public decimal Loans
        {
            get { return _loans; }
            set
            {
                SetProperty(ref _loans, value, () => Loans);
                CalculateBalance();
            }
        }

        public decimal Purchases
        {
            get { return _purchases; }
            set
            {
                SetProperty(ref _purchases, value, () => Purchases);
                CalculateBalance();
            }
        }

        public decimal Payments
        {
            get { return _payments; }
            set
            {
                SetProperty(ref _payments, value, () => Payments);
                CalculateBalance();
            }
        }

        public decimal Sales
        {
            get { return _sales; }
            set
            {
                SetProperty(ref _sales, value, () => Sales);
                CalculateBalance();
            }
        }

        public decimal Supplements
        {
            get { return _supplements; }
            set
            {
                SetProperty(ref _supplements, value, () => Supplements);
                CalculateBalance();
            }
        }

        public decimal Expenses
        {
            get { return _expenses; }
            set
            {
                SetProperty(ref _expenses, value, () => Expenses);
                CalculateBalance();
            }
        }

        public decimal Refunds
        {
            get { return _refunds; }
            set
            {
                SetProperty(ref _refunds, value, () => Refunds);
                CalculateBalance();
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                SetProperty(ref _description, value, () => Description);
                // The description is not part of the total, so this recalculation leaves Balance
                // as it was.
                CalculateBalance();
            }
        }

        /// <summary>
        /// Incoming categories add and outgoing ones subtract, e.g. supplements 500 + sales 200 +
        /// payments 100 - expenses 50 - purchases 300 - loans 400 - refunds 0 = 50.
        /// </summary>
        private void CalculateBalance()
        {
            // With all categories at their default zero the result is 0. Raising loans by 100
            // alone gives -100.
            Balance = Supplements + Sales + Payments - Expenses - Purchases - Loans - Refunds;
        }

        public decimal Balance
        {
            get { return _balance; }
            // Balance has a public setter, but any later change to a category overwrites a value
            // set here.
            set { SetProperty(ref _balance, value, () => Balance); }
        }
    }
}
