/*
 * Collects what a new loan or purchase wizard needs before its own pages: the customer, the
 * contract number and the date. The customer can come from Show(idCustomer), from a search by name
 * and identifier through ICoreCustomerService, or from the customer dialog. Setting it also
 * refreshes the one-line description the view shows. Changing Date calls SetScheme, which
 * LoanAddViewModel overrides to draw the number and the due date for the chosen scheme.
 */
using System;
using System.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Customers;

namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    /// <summary>
    /// What the new loan and the new purchase share: the customer, found by name and PESEL/NIP or
    /// entered new, and the contract's number and date.
    /// </summary>
    public abstract class ContractAddViewModel<T> : EventWizardDialogModel<T> where T : Scheme
    {
        /// <summary>
        /// Protected so derived wizards can load customers too, as LoanAddViewModel does when
        /// copying a loan.
        /// </summary>
        protected readonly ICoreCustomerService _customerService;
        private Customer _customer;
        private string _customerName;
        private string _customerIdentifier;
        private string _numberPrefix;
        private string _contractNo;
        private DateTime _date;

        protected ContractAddViewModel(System.Windows.Window view, int pages) : base(view, pages)
        {
            _customerService = ServiceLocator.GetService<ICoreCustomerService>();
            FindCustomerCommand = new DelegateCommand(OnFindCustomer);
            NewCustomerCommand = new DelegateCommand(OnNewCustomer);
            // Written to the field rather than to the Date property, so the constructor does not
            // call SetScheme before any scheme is chosen.
            _date = DateTime.Today;
        }

        /// <summary>Id of the saved contract.</summary>
        public int IdContract { get; protected set; }

        /// <summary>A new contract for the given customer.</summary>
        public bool Show(int idCustomer)
        {
            // The customer is loaded before the wizard opens, so the first page shows it as
            // already chosen.
            Customer = _customerService.GetCustomer(idCustomer);
            return base.Show();
        }

        public Customer Customer
        {
            get { return _customer; }
            set
            {
                SetProperty(ref _customer, value, () => Customer);
                // CustomerDesc is computed from Customer, so the view must also be told that it
                // changed.
                OnPropertyChanged(() => CustomerDesc);
            }
        }

        public string CustomerDesc => Customer == null ? "Nie wybrano klienta" : $"{Customer.Name} {Customer.NipOrPesel}";

        public string CustomerName
        {
            get { return _customerName; }
            set { SetProperty(ref _customerName, value, () => CustomerName); }
        }

        public string CustomerIdentifier
        {
            get { return _customerIdentifier; }
            set { SetProperty(ref _customerIdentifier, value, () => CustomerIdentifier); }
        }

        public string NumberPrefix
        {
            get { return _numberPrefix; }
            set { SetProperty(ref _numberPrefix, value, () => NumberPrefix); }
        }

        public string ContractNo
        {
            get { return _contractNo; }
            set { SetProperty(ref _contractNo, value, () => ContractNo); }
        }

        /// <summary>A new date draws the scheme's next number and dates again.</summary>
        public DateTime Date
        {
            get { return _date; }
            set
            {
                SetProperty(ref _date, value, () => Date);
                SetScheme();
            }
        }

        public DelegateCommand FindCustomerCommand { get; private set; }
        public DelegateCommand NewCustomerCommand { get; private set; }

        private void OnFindCustomer()
        {
            // The search uses the typed name and PESEL/NIP. When nothing is found, the current
            // customer stays. When several are found, the first id returned is taken and the user
            // is told.
            var ids = _customerService.GetCustomerIds(CustomerName, CustomerIdentifier);
            if (ids.Count == 0)
            {
                MessageBox.ShowMessage("Nie znaleziono klienta o podanych danych.", false);
                return;
            }
            Customer = _customerService.GetCustomer(ids.First());
            if (ids.Count > 1)
                MessageBox.ShowMessage($"Znaleziono {ids.Count} klientów; wybrano pierwszego. Podaj PESEL lub NIP, aby wskazać innego.", false);
        }

        private void OnNewCustomer()
        {
            // The dialog starts with the typed name, and Customer changes only when the dialog is
            // confirmed.
            var model = new Core.Gui.Model.CustomerUpdateViewModel(CustomerName, () => Global.Settings);
            if (model.Show())
                Customer = model.Item;
        }
    }
}
