/*
 * Abstract view-model that shows one contract's history, found by a number prefix and a short
 * number typed by the user. Changing either part schedules SetContractId after a delay.
 * SetContractId resolves the pair to an id through the events service and calls RefreshData.
 * RefreshData asks the subclass's LoadContractHistory for the history, writes the canonical number
 * back, raises change notifications and re-evaluates the commands. The edit commands open dialogs
 * and call RefreshData when the dialog is confirmed. Previous/next navigation and the printing
 * methods work from the loaded ContractHistory, and the printing methods cast it to
 * PurchaseHistory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Ellenia.Core.Gui;
using Ellenia.Core.Gui.Helpers;
using Ellenia.Core.Gui.Model;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Model.Customers;
using Ellenia.Core.Gui.Properties;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Core.Services.Model.Security;
using Ellenia.Pawnshop.Gui.Helpers;
using Ellenia.Pawnshop.Gui.Model.Store;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Store;
using MessageBox = Ellenia.Core.Gui.Model.Base.MessageBox;

namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    public abstract class ContractDetailsViewModel : ModuleViewModel
    {
        /// <summary>
        /// Services are fetched from the ServiceLocator in the constructor and shared with
        /// subclasses.
        /// </summary>
        protected IEventsService _contractService;
        protected ICoreCustomerService _customerService;
        protected IConfigurationService _configurationService;

        private String _numberPrefix;
        /// <summary>
        /// Protected and written directly by RefreshData, so the canonical number can be stored
        /// without going through the ContractNo setter.
        /// </summary>
        protected String _contractNo;

        private ContractHistory _contractHistory;

        private IList<AdditionalInfo> _additionalInfo;
        private Event _selectedEvent;

        private Boolean _showStatus;

        /// <summary>
        /// Each command's can-execute delegate reads ContractHistory, so RefreshCommandsState must
        /// run after the history changes for the buttons to update.
        /// </summary>
        public ContractDetailsViewModel()
        {
            _contractService = ServiceLocator.GetService<IEventsService>();
            _customerService = ServiceLocator.GetService<ICoreCustomerService>();
            _configurationService = ServiceLocator.GetService<IConfigurationService>();

            ShowMoreContractsCommand = new DelegateCommand(OnShowMoreContracts, OnCanShowMoreContracts);
            EditCustomerDataCommand = new DelegateCommand(OnEditCustomerData, OnCanEditCustomerData);
            AuthorizeDataAccessCommand = new DelegateCommand(OnAuthorizeDataAccess, OnCanAuthorizeDataAccess);
            EditPlenipotentiaryCommand = new DelegateCommand(OnEditPlenipotentiary, OnCanEditPlenipotentiary);
            AnnotationsCommand = new DelegateCommand(OnAnnotations, CanAnnotations);

            PrevContractCommand = new DelegateCommand(OnPrevContract, CanPrevContract);
            NextContractCommand = new DelegateCommand(OnNextContract, CanNextContract);
        }

        public String NumberPrefix
        {
            get
            {
                return _numberPrefix;
            }
            set
            {
                SetProperty(ref _numberPrefix, value,
                    () => NumberPrefix);
                // Every change schedules a new contract lookup with a delay argument of 500, so
                // typing does not query the service synchronously on each edit.
                ActionExtensions.StartWithDelay(SetContractId, 500);
            }
        }

        public String ContractNo
        {
            get
            {
                return _contractNo;
            }
            set
            {
                // The number is trimmed before it is stored; a null value stays null because of
                // the ?. operator.
                SetProperty(ref _contractNo, value?.Trim(),
                    () => ContractNo);
                ActionExtensions.StartWithDelay(SetContractId, 500);
            }
        }

        /// <summary>
        /// Null means no contract is resolved, and RefreshData then clears ContractHistory.
        /// </summary>
        protected Int32? ContractId { get; set; }

        public ContractHistory ContractHistory
        {
            get
            {
                return _contractHistory;
            }
            set
            {
                SetProperty(ref _contractHistory, value,
                    () => ContractHistory);
                // Rebuilds the single-row list bound to the view from the contract description and
                // Modified whenever a history is set, and clears it when the history becomes null.
                AdditionalInfo = value != null ? new List<AdditionalInfo> { new AdditionalInfo { Description = value.Contract.Description, Modified = value.Modified } } : null;
            }
        }

        public IList<ThingCategory> ThingsCategories
        {
            get
            {
                return Global.ThingCategories;
            }
        }

        // Opis, Modified
        public IList<AdditionalInfo> AdditionalInfo
        {
            get
            {
                return _additionalInfo;
            }
            set
            {
                SetProperty(ref _additionalInfo, value,
                    () => AdditionalInfo);
            }
        }

        public Event SelectedEvent
        {
            get
            {
                return _selectedEvent;
            }
            set
            {
                SetProperty(ref _selectedEvent, value,
                    () => SelectedEvent);
            }
        }

        /// <summary>
        /// Only stores the id; nothing loads until RefreshData runs, for example from OnActivate.
        /// </summary>
        public void FilterById(Int32 contractId)
        {
            ContractId = contractId;
        }

        /// <summary>
        /// Subclasses load the history for the id; a null result is handled by RefreshData as "no
        /// contract".
        /// </summary>
        protected abstract ContractHistory LoadContractHistory(Int32 idContract);

        public Boolean ShowStatus
        {
            get
            {
                return _showStatus;
            }
            set
            {
                SetProperty(ref _showStatus, value,
                    () => ShowStatus);
            }
        }

        public Customer Customer
        {
            get
            {
                // Recomputed on every read, so RefreshData raises the change notification
                // explicitly after loading.
                return ContractHistory != null ? ContractHistory.Contract.Customer.AuthorizedAccess() : null;
            }
        }

        /// <summary>
        /// Runs while the wait cursor is shown. The lookup only happens with a non-empty prefix and
        /// a number that passes Number.IsValidNumber; for example an empty prefix sets ContractId
        /// to null, and RefreshData then clears the view.
        /// </summary>
        private void SetContractId()
        {
            using (new OverrideCursor(System.Windows.Input.Cursors.Wait))
            {
                if (!String.IsNullOrEmpty(NumberPrefix) && ContractNo != null && Number.IsValidNumber(ContractNo))
                {
                    ContractId = _contractService.GetContractId(new Number(ContractNo, NumberPrefix), Global.IdCompany);
                }
                else
                {
                    ContractId = null;
                }
                RefreshData();
            }
        }

        /// <summary>
        /// Reloads everything that depends on ContractId, so every action that changes data ends by
        /// calling this.
        /// </summary>
        protected virtual void RefreshData()
        {
            ContractHistory = ContractId.HasValue ? LoadContractHistory(ContractId.Value) : null;
            if (ContractHistory != null)
            {
                // The backing fields are set through SetProperty rather than through the property
                // setters. Using the setters would schedule another SetContractId and start the
                // lookup again.
                SetProperty(ref _contractNo, ContractHistory.Contract.ContractNo.ToShortString(),
                    () => ContractNo);
                SetProperty(ref _numberPrefix, ContractHistory.Contract.ContractNo.Prefix,
                    () => NumberPrefix);
            }

            OnPropertyChanged(() => Customer);
            OnPropertyChanged(() => CanPrintLabel);
            RefreshCommandsState();
        }

        /// <summary>
        /// Reloads on every activation, so changes made while the module was inactive are shown.
        /// </summary>
        protected override void OnActivate()
        {
            RefreshData();
            base.OnActivate();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
        }

        protected Boolean ExistContract()
        {
            return ContractHistory != null;
        }

        public DelegateCommand ShowMoreContractsCommand { get; private set; }
        /// <summary>
        /// Opens the contract list on its purchase page. A selected loan opens in a separate
        /// ContractViewer, while a selected purchase replaces the contract shown here. The command
        /// is enabled only when ContractHistory is loaded, which the ContractHistory reads rely on.
        /// </summary>
        public void OnShowMoreContracts()
        {
            var list = new ContractListViewModel(ContractHistory.Contract.IdCustomer, ContractHistory.Contract.Id);
            if (list.Show(1))
            {
                if (list.SelectedPage == 0 && list.LoanList.SelectedItem != null)
                {
                    new ContractViewer().ShowLoanContract(list.LoanList.SelectedItem.Id);
                }
                else if (list.SelectedPage == 1 && list.PurchaseList.SelectedItem != null)
                {
                    ContractId = list.PurchaseList.SelectedItem.Id;
                    RefreshData();
                }
            }
        }
        public Boolean OnCanShowMoreContracts()
        {
            return ContractHistory != null;
        }

        public DelegateCommand EditCustomerDataCommand { get; private set; }
        private void OnEditCustomerData()
        {
            // Personal-data authorization is checked before the customer editor opens; without it
            // only a message is shown.
            if (!PersonalDataAccess.IsAuthorized(Customer.Id))
            {
                MessageBox.ShowMessage(global::Ellenia.Core.Gui.Properties.Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
                return;
            }

            if (new CustomerUpdateViewModel(_customerService.GetCustomer(ContractHistory.Contract.IdCustomer), () => Global.Settings).Show())
            {
                RefreshData();
            }
        }
        private Boolean OnCanEditCustomerData()
        {
            return ContractHistory != null && PrincipalHelper.Principal.IsInRole("110");
        }

        public DelegateCommand AuthorizeDataAccessCommand { get; private set; }
        public Boolean AuthorizeDataAccess
        {
            get
            {
                // Uses id 0 when no customer is loaded.
                return PersonalDataAccess.IsAuthorized(Customer?.Id ?? 0);
            }
        }
        private void OnAuthorizeDataAccess()
        {
            // After authorization succeeds, the reload refreshes Customer, and the flag is
            // re-notified so the command can disable itself.
            if (new AuthorizePersonalDataViewModel().Show(Customer))
            {
                RefreshData();
                OnPropertyChanged(() => AuthorizeDataAccess);
            }
        }
        private Boolean OnCanAuthorizeDataAccess()
        {
            // Offered only while a contract is loaded and access has not been authorized yet.
            return ContractHistory != null && !AuthorizeDataAccess;
        }

        public DelegateCommand EditPlenipotentiaryCommand { get; set; }
        private void OnEditPlenipotentiary()
        {
            var model = new PlenipotentiaryEditViewModel();
            if (model.Show(ContractHistory.Contract.Id, ContractHistory.Contract.Plenipotentiary))
            {
                // Saves the contract id and plenipotentiary returned by the dialog, tagged with
                // the current user's name.
                _contractService.UpdatePlenipotentiary(model.ContractId, model.Plenipotentiary, PrincipalHelper.Identity.Name);
                RefreshData();
            }
        }
        private Boolean OnCanEditPlenipotentiary()
        {
            return ContractHistory != null && PrincipalHelper.Principal.IsInRole("110");
        }

        /// <summary>
        /// Must list every command of this class so that all of them re-query their can-execute
        /// state after a reload.
        /// </summary>
        public override void RefreshCommandsState()
        {
            ShowMoreContractsCommand.RaiseCanExecuteCommand();
            EditCustomerDataCommand.RaiseCanExecuteCommand();
            AnnotationsCommand.RaiseCanExecuteCommand();
            AuthorizeDataAccessCommand.RaiseCanExecuteCommand();
            EditPlenipotentiaryCommand.RaiseCanExecuteCommand();

            PrevContractCommand.RaiseCanExecuteCommand();
            NextContractCommand.RaiseCanExecuteCommand();
            base.RefreshCommandsState();
        }

        public DelegateCommand AnnotationsCommand { get; private set; }
        private Boolean CanAnnotations()
        {
            return ContractHistory != null && PrincipalHelper.Principal.IsInRole("82");
        }

        /// <summary>
        /// Edits the contract description in a dialog. After it is saved under the current user's
        /// name, the reload also refreshes AdditionalInfo.
        /// </summary>
        private void OnAnnotations()
        {
            var model = new AnnotationViewModel()
            {
                Description = ContractHistory.Contract.Description
            };
            if (model.Show())
            {
                _contractService.UpdateAnnotations(ContractHistory.Contract.Id, model.Description, PrincipalHelper.Identity.Name);
                RefreshData();
            }
        }

        /// <summary>
        /// Contact events open their own dialog without an access check. Any other event requires
        /// personal-data authorization before its document opens. Errors are shown to the user
        /// instead of propagating.
        /// </summary>
        public void OnShowEventDetails(Event item)
        {
            try
            {
                if (item is Contact)
                {
                    new LoanContactViewModel { Item = item as Contact }.Show();
                }
                else
                {
                    if (!PersonalDataAccess.IsAuthorized(Customer.Id))
                    {
                        MessageBox.ShowMessage(global::Ellenia.Core.Gui.Properties.Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
                        return;
                    }

                    var viewer = new ContractViewer();
                    viewer.ShowDocument(item.Id, 1);
                }
            }
            catch (Exception e)
            {
                MessageBox.ShowError(global::Ellenia.Pawnshop.Gui.Properties.Resources.DOCUMENT_OPEN_ERROR, e);
            }
        }

        /// <summary>
        /// Static and evaluated per read from the current principal's roles; the bound element is
        /// collapsed without the role.
        /// </summary>
        public static Visibility ShowThingDetailsVisibility
        {
            get
            {
                return PrincipalHelper.Principal.IsInRole("225") ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public static Visibility ShowThingLabelVisibility
        {
            get
            {
                return PrincipalHelper.Principal.IsInRole("243") ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public void OnShowThingDetails(Thing item)
        {
            var model = new ThingDetailsModel(false);
            if (model.Show(item))
            {
                RefreshData();
            }
        }

        /// <summary>
        /// Takes the label printer and template from the standard store's category that matches the
        /// item's category, then prints that item's codes.
        /// </summary>
        public void OnPrintThingLabel(Thing item)
        {
            Global.ThingStores
                .FirstOrDefault(x => x.IsStandard).Categories.FirstOrDefault(x => x.Id == item.Category)
                .GetEditorLabelPrinter(out string labelPrinter, out string labelTemplate);

            ReportViewer.DoPrintout(null, viewer => viewer
                    .AddPlainCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions).GetItemCodes(item))
                    .Generate(labelTemplate)
                , labelPrinter, true);
        }

        /// <summary>
        /// Handles the three label modes offered by PrintLabelCommands. The summary mode prints one
        /// label with all the purchase's things as a table. The separate modes print per thing, and
        /// PrintThingSeparate replaces the default template and printer with those of the thing's
        /// category. Any failure is caught and shown as an error.
        /// </summary>
        protected void OnPrintLabel(PrintContractLabel label)
        {
            try
            {
                if (label == PrintContractLabel.PrintContractSummary)
                {
                    var purchaseHistory = ContractHistory as PurchaseHistory;

                    ReportViewer.DoPrintout(viewer => viewer
                            .AddPlainCodes(new PurchaseCodes(Global.Settings).GetItemCodes(purchaseHistory))
                            .AddTableCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions).GetTableCodes(purchaseHistory.Purchase.Things))
                            .Generate("Umowy - etykieta zakupu"),
                        Global.Settings.EditorLabelPrinter1);
                }
                else if ((label == PrintContractLabel.PrintContractSeparate) || (label == PrintContractLabel.PrintThingSeparate))
                {
                    var purchaseHistory = ContractHistory as PurchaseHistory;

                    var thingStore = Global.ThingStores.FirstOrDefault(x => x.IsStandard);
                    var template = "Umowy - etykieta zakupu";
                    var printer = Global.Settings.EditorLabelPrinter1;
                    foreach (var thing in purchaseHistory.Purchase.Things)
                    {
                        if (label == PrintContractLabel.PrintThingSeparate)
                        {
                            thingStore.Categories.FirstOrDefault(x => x.Id == thing.Category).GetEditorLabelPrinter(out printer, out template);
                        }

                        // Items counted in pieces get one label per unit, and any other unit gets
                        // one label. Because the int counter is compared with the decimal
                        // quantity, Quantity 3 prints labels for j = 0, 1, 2, and Quantity 2.5
                        // also prints 3 labels.
                        var loop = thing.Unit == Unit.Pcs ? thing.Quantity : 1M;
                        for (var j = 0; j < loop; j++)
                        {
                            ReportViewer.DoPrintout(viewer => viewer
                                    .AddPlainCodes(new PurchaseCodes(Global.Settings).GetItemCodes(purchaseHistory))
                                    .AddTableCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions).GetTableCodes(new List<Thing> { thing }))
                                    .AddPlainCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions).GetItemCodes(thing))
                                    .Generate(template)
                                , printer);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.ShowError("Wystąpił błąd podczas drukowania etykiet", e);
            }
        }

        /// <summary>
        /// Its change notification is raised by RefreshData because it depends on ContractHistory.
        /// </summary>
        public Boolean CanPrintLabel
        {
            get
            {
                return ExistContract();
            }
        }

        /// <summary>
        /// A new list is built on each read, with one menu entry per PrintContractLabel mode
        /// handled by OnPrintLabel.
        /// </summary>
        public IList<ContextMenuButonItem> PrintLabelCommands
        {
            get
            {
                return new List<ContextMenuButonItem>
                {
                    new ContextMenuButonItem("Etykieta zbiorcza dla wszystkich towarów", () => OnPrintLabel(PrintContractLabel.PrintContractSummary)),
                    new ContextMenuButonItem("Etykieta osobna dla każdego towaru (etykieta umowy)", () => OnPrintLabel(PrintContractLabel.PrintContractSeparate)),
                    new ContextMenuButonItem("Etykieta osobna dla każdego towaru (etykieta towaru)", () => OnPrintLabel(PrintContractLabel.PrintThingSeparate))
                };
            }
        }

        /// <summary>
        /// Prints a report that combines the purchase codes, the contract's events table and its
        /// things table.
        /// </summary>
        protected void OnPrintDetails()
        {
            ReportViewer.DoPrintout(null, viewer => viewer
                    .AddPlainCodes(new PurchaseCodes(Global.Settings).GetItemCodes(ContractHistory as PurchaseHistory))
                    .AddTableCodes(new EventCodes().GetTableCodes(ContractHistory.Events))
                    .AddTableCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions).GetTableCodes(ContractHistory.Contract.Things))
                    .Generate("Umowy - historia umowy kupna sprzedaży")
                , null, true);
        }

        /// <summary>
        /// Prints the consent form first. If the customer has no SMS consent and the user agrees, a
        /// fresh copy of the customer is loaded, flagged, saved and the view reloaded.
        /// </summary>
        protected void OnPrintSmsConsent()
        {
            ReportViewer.DoPrintout(null, viewer => viewer
                    .AddPlainCodes(new PurchaseCodes(Global.Settings).GetItemCodes(ContractHistory as PurchaseHistory))
                    .AddTableCodes(new EventCodes().GetTableCodes(ContractHistory.Events))
                    .AddTableCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions).GetTableCodes(ContractHistory.Contract.Things))
                    .Generate("Umowy - zgoda na kontakt - um. k-s")
                , null, true);
            if (!Customer.SmsConsent && MessageBox.ShowQuestion("Czy zaznaczyć zgodę na powiadomienia SMS w danych klienta?"))
            {
                var customer = _customerService.GetCustomer(Customer.Id);
                customer.SmsConsent = true;
                _customerService.UpdateCustomer(customer);
                RefreshData();
            }
        }

        public DelegateCommand PrevContractCommand { get; private set; }
        public DelegateCommand NextContractCommand { get; private set; }

        private Boolean CanPrevContract()
        {
            return ContractHistory != null;
        }

        /// <summary>
        /// Parses "prefix number" back into a Number and steps to the previous one. The move
        /// happens only if that contract exists in the current company. Assigning ContractNo goes
        /// through its setter, so the delayed lookup loads the contract, and the prefix stays the
        /// same.
        /// </summary>
        private void OnPrevContract()
        {
            var number = Number.ParseExact($"{NumberPrefix} {ContractNo}")?.Prev();
            if (number != null && _contractService.Exist(number, Global.IdCompany))
            {
                ContractNo = number.ToShortString();
            }
        }

        private Boolean CanNextContract()
        {
            return ContractHistory != null;
        }

        /// <summary>
        /// Same as OnPrevContract, stepping to the next number.
        /// </summary>
        private void OnNextContract()
        {
            var number = Number.ParseExact($"{NumberPrefix} {ContractNo}")?.Next();
            if (number != null && _contractService.Exist(number, Global.IdCompany))
            {
                ContractNo = number.ToShortString();
            }
        }
    }

    // Element wykorzystywany do przekazania informacji o wpisie LoanContract (Opis, Modified) w sposób zrozumiały dla ListView.
    public class AdditionalInfo
    {
        public String Description { get; set; }
        public String Modified { get; set; }
    }
}
