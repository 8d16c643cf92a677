/*
 * Customer lookup and selection panel with the chosen customer's contract list. Editing the query
 * text rebuilds a filter on the customer loader and refreshes the suggestion list. SetCustomer
 * stores the chosen customer, reloads its loans or purchases and then notifies the owner through a
 * callback. Two customer slots are kept, each with its own loan and purchase lists. SecondCustomer
 * decides which slot Customer, Loans and Purchases read and write. The contract list is reloaded
 * whenever the contract type, the closed-contract switch or the contract search text changes.
 */
using Ellenia.Core.Gui;
using Ellenia.Core.Gui.Model;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Expression = Ellenia.Core.Services.Model.Criteria.Expression;
using Ellenia.Pawnshop.Gui.View.Common;

namespace Ellenia.Pawnshop.Gui.Model.Common
{
    public class CustomerDataViewModel : ValidationViewModel
    {
        private readonly ICoreCustomerService _customersService;
        private readonly IEventsService _contractsService;
        /// <summary>
        /// The three loaders are created once in the constructor, each with a fixed sort. Their
        /// filters are overwritten on every search or reload, so no filter state carries over
        /// between calls.
        /// </summary>
        private readonly IDataViewLoader _customerLoader;
        private readonly IDataViewLoader _loanLoader;
        private readonly IDataViewLoader _purchaseLoader;
        /// <summary>
        /// Optional owner callback, invoked at the end of each SetCustomer call.
        /// </summary>
        private readonly Action _customerSelected;

        /// <summary>
        /// Each visibility flag combines the caller's argument with a role check or a setting, so
        /// an argument of true can still end up false.
        /// </summary>
        public CustomerDataViewModel(bool searchVisible = true, bool editVisible = true, bool contractVisible = true, bool secondCustomerVisible = false, Action customerSelected = null, Action<LoanHistory> loanDataImporting = null, Action<PurchaseHistory> purchaseDataImporting = null)
        {
            _customersService = ServiceLocator.GetService<ICoreCustomerService>();
            _contractsService = ServiceLocator.GetService<IEventsService>();
            _customerSelected = customerSelected;

            SearchVisible = searchVisible;
            ContractVisible = contractVisible;
            EditVisible = editVisible && PrincipalHelper.Principal.IsInRole("125");
            SecondCustomerVisible = secondCustomerVisible && Global.Settings.CanAddSecondCustomer;

            _customerLoader = _customersService.GetDataLoader(typeof(Customer));
            _customerLoader.SetSort(Order.Asc("Name"));

            // StatusBuilder is assigned through the type name on both print view types, so every
            // instance shares it. It is set here before their loaders are created.
            LoanPrintView.StatusBuilder = new LoanStatusBuilder(Global.Settings.OverdueDays);
            PurchasePrintView.StatusBuilder = new PurchaseStatusBuilder(Global.Settings.OverdueDays);
            _loanLoader = _customersService.GetDataLoader(typeof(LoanPrintView));
            // Contract lists sort by ContractNo descending when DefaultContractSorting is set, and
            // ascending otherwise.
            _loanLoader.SetSort(Global.Settings.DefaultContractSorting ? Order.Desc("ContractNo") : Order.Asc("ContractNo"));
            _purchaseLoader = _customersService.GetDataLoader(typeof(PurchasePrintView));
            _purchaseLoader.SetSort(Global.Settings.DefaultContractSorting ? Order.Desc("ContractNo") : Order.Asc("ContractNo"));

            // The suggestion list starts as an empty list rather than null, before any query has
            // run.
            _queryCollection = new List<Customer>();

            AddNewCustomerCommand = new DelegateCommand(OnAddNewCustomer);
            EditCustomerCommand = new DelegateCommand(OnEditCustomer, CanEditCustomer);
            // The lambda reads ImportAllDataCommand.Parameter at execution time. The two import
            // callbacks are captured from the constructor arguments.
            ImportAllDataCommand = new DelegateCommand(() => OnImportAllData(ImportAllDataCommand.Parameter, loanDataImporting, purchaseDataImporting));

            // Defaults to 0 under the same condition QueryTypes uses to offer 0 and 1; otherwise
            // 2. This keeps the starting value among the offered keys.
            QueryType = CustomerUnautorizedAccess || Global.Settings.PersonalDataAuthorizationMethod == PersonalDataAuthorizationMethod.ScopeAndPin ? 0 : 2;
        }

        #region QueryType 

        private int _queryType;
        /// <summary>
        /// In SetQueryCollection, 0 filters by name, 1 by document numbers and 2 by both. Setting
        /// this does not rerun the search; the next text change does.
        /// </summary>
        public int QueryType
        {
            get { return _queryType; }
            set { SetProperty(ref _queryType, value, () => QueryType); }
        }

        /// <summary>
        /// A new dictionary is built on each read. Keys 0 and 1 are offered with role "101" or the
        /// scope-and-PIN method, otherwise only key 2.
        /// </summary>
        public IDictionary<int, string> QueryTypes
        {
            get
            {
                if (CustomerUnautorizedAccess || Global.Settings.PersonalDataAuthorizationMethod == PersonalDataAuthorizationMethod.ScopeAndPin)
                    return new Dictionary<int, string>
                    {
                        {0, "według nazwy" },
                        {1, "według numeru (pesel,dowód,nip)" }
                    };

                return new Dictionary<int, string>
                {
                    { 2, "według nazwy i numeru (pesel,dowód,nip)" }
                };
            }
        }

        #endregion

        #region QueryText

        private string _queryText;
        /// <summary>
        /// Every assignment reruns the customer query, even when the value is unchanged.
        /// </summary>
        public string QueryText
        {
            get { return _queryText; }
            set
            {
                SetProperty(ref _queryText, value, () => QueryText);
                SetQueryCollection();
            }
        }

        #endregion

        #region QueryText2

        private string _queryText2;
        /// <summary>
        /// Used as the number text only when QueryType is 2. For 0 and 1, QueryText serves for both
        /// the name and the numbers.
        /// </summary>
        public string QueryText2
        {
            get { return _queryText2; }
            set
            {
                SetProperty(ref _queryText2, value, () => QueryText2);
                SetQueryCollection();
            }
        }

        #endregion

        #region QueryCollection 

        private IEnumerable<Customer> _queryCollection;
        public IEnumerable<Customer> QueryCollection
        {
            get { return _queryCollection; }
            set { SetProperty(ref _queryCollection, value, () => QueryCollection); }
        }

        #endregion

        #region ContractType 

        private int _contractType;
        public int ContractType
        {
            get { return _contractType; }
            set
            {
                SetProperty(ref _contractType, value, () => ContractType);
                ReloadContracts();
            }
        }

        #endregion
        #region Loans 

        private IEnumerable<LoanPrintView> _loans1;
        private IEnumerable<LoanPrintView> _loans2;
        /// <summary>
        /// Each customer slot has its own list. SecondCustomer picks the one that is read or
        /// written, and notification is raised under the Loans name in either case.
        /// </summary>
        public IEnumerable<LoanPrintView> Loans 
        {
            get
            {
                return SecondCustomer ? _loans2 : _loans1;
            }
            set
            {
                if (SecondCustomer)
                {
                    SetProperty(ref _loans2, value, () => Loans);
                }
                else
                {
                    SetProperty(ref _loans1, value, () => Loans);
                }
            }
        }

        /// <summary>
        /// Concatenates both slots' lists, first slot then second, skipping a slot whose list is
        /// null. With neither loaded it returns an empty sequence. The result is lazy over the
        /// lists held at call time.
        /// </summary>
        public IEnumerable<LoanPrintView> GetLoans()
        {
            IEnumerable<LoanPrintView> loans = new List<LoanPrintView>();
            if (_loans1 != null)
            {
                loans = loans.Concat(_loans1);
            }
            if (_loans2 != null)
            {
                loans = loans.Concat(_loans2);
            }

            return loans;
        }

        #endregion

        #region Purchases 

        private IEnumerable<PurchasePrintView> _purchases1;
        private IEnumerable<PurchasePrintView> _purchases2;
        /// <summary>
        /// Uses the same slot switching as Loans, with one purchase list per customer slot.
        /// </summary>
        public IEnumerable<PurchasePrintView> Purchases
        {
            get
            {
                return SecondCustomer ? _purchases2 : _purchases1;
            }
            set
            {
                if (SecondCustomer)
                {
                    SetProperty(ref _purchases2, value, () => Purchases);
                }
                else
                {
                    SetProperty(ref _purchases1, value, () => Purchases);
                }
            }
        }

        #endregion

        #region SkipClosed


        private bool _skipClosed;
        /// <summary>
        /// Each change reloads the list for the current ContractType.
        /// </summary>
        public bool SkipClosed
        {
            get { return _skipClosed; }
            set
            {
                SetProperty(ref _skipClosed, value, () => SkipClosed);
                ReloadContracts();
            }
        }

        #endregion

        #region ContractSearch

        private string _contractSearch;
        /// <summary>
        /// Unlike the other filter setters, the reload is started through StartWithDelay(200)
        /// instead of being called inline.
        /// </summary>
        public string ContractSearch
        {
            get { return _contractSearch; }
            set
            {
                SetProperty(ref _contractSearch, value, () => ContractSearch);
                new Action(ReloadContracts).StartWithDelay(200);
            }
        }

        #endregion

        #region Customer1 

        private Customer _customer1;
        /// <summary>
        /// Falls back to the second slot when the first is empty, so a lone customer always shows
        /// here whichever slot holds it.
        /// </summary>
        public Customer Customer1
        {
            get { return _customer1 ?? _customer2; }
        }

        #endregion

        #region Customer2 

        private Customer _customer2;
        /// <summary>
        /// Reported only when the first slot is filled. For example, with only the second slot set,
        /// Customer1 returns that customer and this returns null, so it is not shown twice.
        /// </summary>
        public Customer Customer2
        {
            get { return _customer1 == null ? null : _customer2; }
        }

        #endregion

        #region Customer 

        /// <summary>
        /// Reads and writes the slot chosen by SecondCustomer.
        /// </summary>
        public Customer Customer
        {
            get
            {
                return SecondCustomer ? _customer2 : _customer1;
            }
            set
            {
                if (SecondCustomer)
                {
                    SetProperty(ref _customer2, value, () => Customer);
                }
                else
                {
                    SetProperty(ref _customer1, value, () => Customer);
                }
            }
        }

        /// <summary>
        /// Falls back to a fixed label when the current slot holds no customer.
        /// </summary>
        public string CustomerName
        {
            get { return Customer?.Name ?? "klient detaliczny"; }
        }

        #endregion

        #region SearchVisible

        public bool SearchVisible { get; private set; }

        #endregion

        #region ContractVisible

        public bool ContractVisible { get; private set; }

        #endregion

        #region EditVisible

        public bool EditVisible { get; private set; }

        #endregion

        #region SecondCustomerVisible

        public bool SecondCustomerVisible { get; private set; }

        #endregion

        #region SecondCustomer

        private bool _secondCustomer;
        /// <summary>
        /// Switching slots re-raises Customer, Loans and Purchases so bindings re-read the other
        /// slot's values. It loads nothing from the services.
        /// </summary>
        public bool SecondCustomer
        {
            get { return _secondCustomer; }
            set
            {
                SetProperty(ref _secondCustomer, value, () => SecondCustomer);
                OnPropertyChanged(() => Customer);
                OnPropertyChanged(() => Loans);
                OnPropertyChanged(() => Purchases);
            }
        }
        #endregion

        #region AddNewCustomerCommand

        public DelegateCommand AddNewCustomerCommand { get; set; }

        /// <summary>
        /// The editor is seeded with the current QueryText. When Show returns true, the new item
        /// goes through SetCustomer, which fills the current slot and loads its contracts.
        /// </summary>
        private void OnAddNewCustomer()
        {
            var updateViewModel = new CustomerUpdateViewModel(QueryText, () => Global.Settings);
            if (updateViewModel.Show())
                SetCustomer(updateViewModel.Item);
        }

        #endregion

        #region EditCustomerCommand

        public DelegateCommand EditCustomerCommand { get; set; }

        /// <summary>
        /// Guards OnEditCustomer, which dereferences Customer. SetCustomer raises the command's
        /// can-execute notification so this check is re-run.
        /// </summary>
        private bool CanEditCustomer()
        {
            return Customer != null;
        }

        /// <summary>
        /// Passes Customer.Copy() to the editor. When Show returns true, the editor's Item replaces
        /// the current slot's customer directly, without the contract reload or owner callback that
        /// SetCustomer performs.
        /// </summary>
        private void OnEditCustomer()
        {
            var updateViewModel = new CustomerUpdateViewModel(Customer.Copy(), () => Global.Settings);
            if (updateViewModel.Show())
            {
                Customer = updateViewModel.Item;
            }
        }

        #endregion

        #region ImportAllDataCommand

        public DelegateCommand ImportAllDataCommand { get; set; }

        #endregion

        #region AddThingsDataCommand

        public DelegateCommand AddThingsDataCommand { get; set; }

        #endregion

        #region CustomerUnautorizedAccess

        /// <summary>
        /// The role is checked on every read, not cached.
        /// </summary>
        public bool CustomerUnautorizedAccess => PrincipalHelper.Principal.IsInRole("101");

        #endregion

        /// <summary>
        /// Both criteria are built on every call, and QueryType picks which one becomes the filter.
        /// With role "101", a % is appended to both texts, so a null text becomes "%". Without the
        /// role, every % is stripped out, and a null text stays null. For example, with type 2,
        /// name "Kow" and number "85" under the role, the filter combines Name Like "Kow%" with any
        /// of DocNumber, Pesel, Nip or NormalizedNip Like "85%". The result of GetDataItems(0, 7)
        /// replaces QueryCollection.
        /// </summary>
        private void SetQueryCollection()
        {
            var queryText1 = QueryText;
            var queryText = QueryType == 2 ? QueryText2 : QueryText;
            if (CustomerUnautorizedAccess)
            {
                queryText1 += "%";
                queryText += "%";
            }
            else
            {
                queryText1 = queryText1?.Replace("%", "");
                queryText = queryText?.Replace("%", "");
            }

            var nameCrit = Expression.Like("Name", queryText1);
            var docNumberCrit = Expression.Or(
                        Expression.Like("DocNumber", queryText),
                        Expression.Or(
                            Expression.Like("Pesel", queryText),
                        Expression.Or(
                            Expression.Like("Nip", queryText),
                            Expression.Like("NormalizedNip", queryText))));

            switch (QueryType)
            {
                case 0:
                    _customerLoader.SetFilter(nameCrit);
                    break;
                case 1:
                    _customerLoader.SetFilter(docNumberCrit);
                    break;
                case 2:
                    _customerLoader.SetFilter(Expression.And(nameCrit, docNumberCrit));
                    break;
            }

            QueryCollection = _customerLoader.GetDataItems<Customer>(0, 7);
        }

        /// <summary>
        /// Order matters here. The customer is stored first because ReloadContracts reads Customer,
        /// and the owner callback runs only after the contracts are loaded. Last, the edit
        /// command's can-execute notification is raised.
        /// </summary>
        internal void SetCustomer(Customer customer)
        {
            Customer = customer;
            ReloadContracts();
            _customerSelected?.Invoke();
            EditCustomerCommand.RaiseCanExecuteCommand();
        }

        /// <summary>
        /// ContractType 0 reloads loans; any other value reloads purchases. Only that list is
        /// refreshed, and the other keeps its last contents.
        /// </summary>
        private void ReloadContracts()
        {
            if (ContractType == 0)
                ReloadLoans();
            else
                ReloadPurchases();
        }

        /// <summary>
        /// The filter always holds the customer's Id. When set, it also holds Status below 4 and a
        /// search on Pawns or the contract number. With no customer the list is set to null.
        /// Results are written through Loans, so they land in the current slot.
        /// </summary>
        private void ReloadLoans()
        {
            var customer = Customer;
            if (customer != null)
            {
                var crits = new List<ICriterion> {Expression.Eq("IdCustomer", customer.Id)};

                if (SkipClosed)
                    crits.Add(Expression.Lt("Status", 4));

                if (!string.IsNullOrEmpty(ContractSearch))
                    crits.Add(Expression.Or(
                        Expression.MultiLike("Pawns", ContractSearch),
                        DocNumberCriterion("ContractNo", ContractSearch)
                    ));

                _loanLoader.SetFilter(crits);
                Loans = _loanLoader.GetDataItems<LoanPrintView>();
            }
            else
                Loans = null;
        }

        /// <summary>
        /// Here skipping closed contracts adds two conditions: Status not in 7, 4 or 6, and
        /// RedemptionDate present. Loans use a single status bound instead. The search runs over
        /// Things rather than Pawns.
        /// </summary>
        private void ReloadPurchases()
        {
            var customer = Customer;
            if (customer != null)
            {
                var crits = new List<ICriterion> {Expression.Eq("IdCustomer", customer.Id)};

                if (SkipClosed)
                {
                    crits.Add(Expression.Not(Expression.In("Status", new [] {7, 4, 6})));
                    crits.Add(Expression.IsNotNull("RedemptionDate"));
                }

                if (!string.IsNullOrEmpty(ContractSearch))
                    crits.Add(Expression.Or(
                        Expression.MultiLike("Things", ContractSearch),
                        DocNumberCriterion("ContractNo", ContractSearch)
                    ));

                _purchaseLoader.SetFilter(crits);
                Purchases = _purchaseLoader.GetDataItems<PurchasePrintView>();
            }
            else
                Purchases = null;
        }

        /// <summary>
        /// Loads the customer by id and then runs the same steps as SetCustomer(Customer).
        /// </summary>
        internal void SetCustomer(int customerId)
        {
            SetCustomer(_customersService.GetCustomer(customerId));
        }



        /// <summary>
        /// The second check, which reads Customer.Name, runs only when the first Validate call
        /// returns true, because &amp;&amp; short-circuits.
        /// </summary>
        protected override bool OnValidate(int page)
        {
            return Validate(() => QueryText, x => Customer == null, "Wybierz lub wprowadź dane klienta")
                && Validate(() => Customer.Name, x => string.IsNullOrWhiteSpace(x), "Nazwa klienta jest wymagana");
        }

        /// <summary>
        /// Number.Parse returns one form of the text and may return a second through its out
        /// argument. With no second form, only the first is matched; otherwise the property may
        /// match either form.
        /// </summary>
        private ICriterion DocNumberCriterion(string property, string docNumber)
        {
            var number = Ellenia.Core.Services.Model.Number.Parse(docNumber, out var number2);
            return number2 == null
                ? (ICriterion)Expression.Like(property, (object)number)
                : Expression.Or(Expression.Like(property, (object)number), (ICriterion)Expression.Like(property, (object)number2));
        }

        /// <summary>
        /// Dispatches on the runtime type of the parameter. A loan row fetches its LoanHistory and
        /// a purchase row its PurchaseHistory, and the result is handed to the matching callback.
        /// Any other parameter, or a missing callback for that type, skips the service call
        /// entirely.
        /// </summary>
        private void OnImportAllData(object parameter, Action<LoanHistory> loanDataImporting = null, Action<PurchaseHistory> purchaseDataImporting = null)
        {
            if (parameter is LoanPrintView loan && loanDataImporting != null)
            {
                var loanHistory = _contractsService.GetLoanHistory(loan.Id);
                loanDataImporting(loanHistory);
            }
            else if (parameter is PurchasePrintView purchase && purchaseDataImporting != null)
            {
                var purchaseHistory = _contractsService.GetPurchaseHistory(purchase.Id);
                purchaseDataImporting(purchaseHistory);
            }

        }
    }
}
