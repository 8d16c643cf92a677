/*
 * Drives the purchase-contract list screen and the actions a user can run on the selected
 * contract. BuildItems creates a data loader from the events service and wraps it in a
 * virtualizing collection with a summary callback. RefreshItems snapshots the filter for later
 * export. Most actions first check personal-data access for the selected row's customer, then
 * validate its status, load a fresh purchase history and open a dialog model, refreshing the list
 * only when the dialog reports success. Printing and XML export reuse the live loader, so
 * BuildItems must have run before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Permissions;
using System.Security.Principal;
using System.Windows.Input;
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Model;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Core.Services.Model.Security;
using Ellenia.Pawnshop.Gui.Helpers;
using Ellenia.Pawnshop.Gui.Model.Contracts;
using Ellenia.Pawnshop.Gui.Model.Store;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Reports;
using Resources = Ellenia.Core.Gui.Properties.Resources;

namespace Ellenia.Pawnshop.Gui.Model
{
    /// <summary>
    /// List view model over PurchaseView rows. SelectedItem, Filter, RefreshItems, OnApplyFilter
    /// and DoExport are used here without being declared, so they come from the generic base.
    /// </summary>
    public class PurchasesViewModel : FilteredListViewModel<PurchasesFilterModel, PurchaseView>
    {
        /// <summary>
        /// Used for every data call in the class: loaders, summaries, histories, marking and
        /// deletion. Despite the field name, it holds the events service resolved in the
        /// constructor.
        /// </summary>
        readonly IEventsService _contractService;
        /// <summary>
        /// Loader behind the visible list, replaced on each BuildItems. Registry printing and XML
        /// export read its current filter, sort and items, so they need BuildItems to have run
        /// first.
        /// </summary>
        IDataViewLoader _contractLoader;
        /// <summary>
        /// Copy of Filter taken on every refresh and handed to the XML serializer. The export
        /// therefore describes the filter that produced the loaded list, not later edits to Filter.
        /// </summary>
        private PurchasesFilterModel _filter;
        private PurchaseHistory _purchaseHistory;
        /// <summary>
        /// Zero stops OnSelectedItemChanged from fetching history; any other value enables it. It
        /// is seeded from settings on activation.
        /// </summary>
        private int _showDetails;

        public PurchasesViewModel()
            : base()
        {
            _contractService = ServiceLocator.GetService<IEventsService>();
        }

        protected override void OnActivate()
        {
            // Set before the base activation runs, so any selection change during activation
            // already sees the configured value.
            this.ShowDetails = (int)Global.Settings.RegistryShowDetails;

            base.OnActivate();
        }

        #region Commands

        /// <summary>
        /// Builds the commands shown for this module. Each DelegateCommand pairs an action with an
        /// enable check. The string codes such as "80" or "90;92", the resource texts, the icons
        /// and the keys are passed to the builder as given. Most row actions use IsContract, and
        /// the registry print and export entries use ContainsItems.
        /// </summary>
        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            // Several entries carry a last lambda testing the selected row's Type through ?., so
            // with no selection a != test yields true and a == test yields false. The two F3
            // entries share one action and check and differ only by Type 2 versus Type 4. The
            // three Space entries differ by modifier and pass 1, 2 or 3 to OnMarkContract. The PCC
            // entry needs Amount > 1000 and either a Type other than 3 or a Saled status. For
            // example, Amount 1500 with Type 3 and status Current gives false, and Amount 1500
            // with Type 2 gives true.
            return mcBuilder
                .AddNewCommand(new DelegateCommand(() => this.OnAddNewContract()), Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_ADD, Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_ADD_TOOLTIP, "80", "add.png", Key.Insert)
                .AddNewGroup(Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_DUPLICATE, Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_DUPLICATE_TOOLTIP, "81", "duplicate.png", new[] {
                    new ModuleCommand(new DelegateCommand(() => this.OnAddNewContract(true), IsContract), Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_DUPLICATE_1, "81", "duplicate.png"),
                    new ModuleCommand(new DelegateCommand(() => this.OnAddNewContract(false), IsContract), Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_DUPLICATE_2, "81", "duplicate.png") })
                .AddNewCommand(new DelegateCommand(() => this.OnShowContractDetails(this.SelectedItem.Id), IsContract), Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_SHOW, Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_SHOW_TOOLTIP, null, "show.png", Key.Return)
                .AddNewGroup(Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_ACTIONS, Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_ACTIONS_TOOLTIP, null, "actions.png", new[] {
                    new ModuleCommand(new DelegateCommand(() => OnProlongateContract(false), CanProlongate), Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_REDEMPTION_PROLONGATE, "83", "prolongate.png", Key.F1, () => this.SelectedItem?.Type != 1),
                    new ModuleCommand(new DelegateCommand(() => OnProlongateContract(true), CanProlongate), Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_SHIFT_DUEDATE, "84", "shift_date.png", Key.F2, () => this.SelectedItem?.Type == 3),
                    new ModuleCommand(new DelegateCommand(OnRedemptionContract, CanRedemption), Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_REDEMPTION, "85", "sell.png", Key.F3, () => this.SelectedItem?.Type == 2),
                    new ModuleCommand(new DelegateCommand(OnRedemptionContract, CanRedemption), Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_SALE, "85", "sell.png", Key.F3, () => this.SelectedItem?.Type == 4),
                    new ModuleCommand(new DelegateCommand(OnCancellationContract, CanCancellation), Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACT_RENOUNCEMENT, "87", "cancel.png", Key.F5, () => this.SelectedItem?.Type == 3),
                    new ModuleCommand(new DelegateCommand(OnAlienation, CanAlienation), Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACT_TO_SALE, "91", "pawns.png", Key.F4, () => this.SelectedItem?.Type != 1),
                    new ModuleCommand(new DelegateCommand(OnConfiscation, CanConfiscation), Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACT_CONFISCATION, "75", "store_out.png", Key.None, () => this.SelectedItem?.Type != 1),
                    new ModuleCommand(new DelegateCommand(OnContactNote, IsContract), Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACT_CONTACT_NOTE, "95", "note.png"),
                    new ModuleCommand(new DelegateCommand(OnPrintDetails, IsContract), Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACT_PRINT_DETAILS, "102", "print.png"),
                    new ModuleCommand(new DelegateCommand(OnPrintPcc, IsContract), Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACT_PRINT_PCC, "103", "print.png", Key.None, () => this.SelectedItem?.Amount > 1000 && (this.SelectedItem?.Type != 3 || this.SelectedItem?.Status == ContractStatus.Saled)) })
                .AddNewGroup(Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_MARK, Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_MARK_TOOLTIP, null, "mark.png", new[] {
                    new ModuleCommand(new DelegateCommand(() => OnMarkContract(1), IsContract), Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_MARK, null, "mark.png", Key.Space),
                    new ModuleCommand(new DelegateCommand(() => OnMarkContract(2), IsContract), Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_MARK, null, "mark3.png", Key.Space) {ModifierKeys = ModifierKeys.Control},
                    new ModuleCommand(new DelegateCommand(() => OnMarkContract(3), IsContract), Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_MARK, null, "mark2.png", Key.Space) {ModifierKeys = ModifierKeys.Shift} })
                .AddNewCommand(new DelegateCommand(OnAddSchedule, IsContract), Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_SCHEDULE, Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_SCHEDULE_TOOLTIP, "410", "schedule_add.png")
                .AddNewCommand(new DelegateCommand(OnDeleteContract, IsContract), Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_DEL, Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_DEL_TOOLTIP, "90;92", "delete.png", Key.Delete)
                .AddNewCommand(new DelegateCommand(OnPrintDocument, IsContract), Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_PRINT3, Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_PRINT3_TOOLTIP, "94", "print.png")
                .AddNewGroup(Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_PRINT, Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_PRINT_TOOLTIP, "94", "print.png", new[] {
                    new ModuleCommand(new DelegateCommand(() => OnPrintRegistry(1), ContainsItems), Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_PRINT1, "94", "print.png", Key.F6),
                    new ModuleCommand(new DelegateCommand(() => OnPrintRegistry(2), ContainsItems), Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_PRINT2, "94", "print.png", Key.F7) })
                .AddNewGroup(Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_EXPORT, Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_EXPORT_TOOLTIP, "96", "export.png", new[] {
                    new ModuleCommand(new DelegateCommand(OnExportRegistry, ContainsItems), Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_EXPORT_CSV, "96", "export.png", Key.F8),
                    new ModuleCommand(new DelegateCommand(OnExportXml, ContainsItems), Ellenia.Pawnshop.Gui.Properties.Resources.CMD_CONTRACTS_EXPORT_XML, "96", "export.png", Key.F9) })
                .ToList();
        }

        #endregion

        #region Filtered List View Model

        /// <summary>
        /// Creates the list source. It sets the status builder, makes a new loader sorted by
        /// ContractNo (descending when DefaultContractSorting is true, otherwise ascending) and
        /// returns a VirtualizingCollection over that loader with a summary callback and 100 as its
        /// last argument.
        /// </summary>
        protected override IList<PurchaseView> BuildItems()
        {
            // StatusBuilder is static on PurchaseView, so this one assignment affects every row.
            // Rebuilding it here lets changed overdue-day settings apply on the next build.
            PurchaseView.StatusBuilder = new PurchaseStatusBuilder(Global.Settings.OverdueDays);

            _contractLoader = _contractService.GetDataLoader(typeof(PurchaseView));
            _contractLoader.SetSort(Global.Settings.DefaultContractSorting ? Order.Desc("ContractNo") : Order.Asc("ContractNo"));

            return new VirtualizingCollection<PurchaseView>(_contractLoader,
                new VirtualizingCollection<PurchaseView>.Summary(() =>
                {
                    // The filter is read inside the callback, so the summary reflects whatever
                    // filter the loader holds when the summary is evaluated, not the filter at
                    // build time.
                    var filter = _contractLoader.GetFilter();
                    return _contractService.GetPurchaseSummary(filter);
                }), 100);
        }

        protected override void RefreshItems()
        {
            // The snapshot is taken before the base reloads, so _filter matches the data that the
            // reload produces.
            _filter = this.Filter.Copy();
            base.RefreshItems();
        }

        protected override void OnSelectedItemChanged()
        {
            // History is fetched only for a row with a non-zero Id and only while ShowDetails is
            // non-zero. In every other case it is cleared, which also makes HasAdditionalInfo
            // false. Rows with Id 0 never cause a service call here.
            if (this.SelectedItem != null && this.SelectedItem.Id != 0 && this.ShowDetails != 0)
            {
                this.PurchaseHistory = _contractService.GetPurchaseHistory(this.SelectedItem.Id);
            }
            else
            {
                this.PurchaseHistory = null;
            }

            // Base handling runs after PurchaseHistory has already been updated for the new
            // selection.
            base.OnSelectedItemChanged();
        }

        #endregion

        #region Poperties

        public PurchaseHistory PurchaseHistory
        {
            get { return _purchaseHistory; }
            set { SetProperty(ref _purchaseHistory, value, () => PurchaseHistory); }
        }

        public int ShowDetails
        {
            get { return _showDetails; }
            set { SetProperty(ref _showDetails, value, () => ShowDetails); }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Enable check shared by most commands: a row is selected and its Id is non-zero.
        /// IsContractRow exposes the same test publicly.
        /// </summary>
        bool IsContract()
        {
            return IsSelectedItem() && this.SelectedItem.Id != 0;
        }

        public bool IsContractRow
        {
            get { return IsSelectedItem() && this.SelectedItem.Id != 0; }
        }

        public bool HasAdditionalInfo
        {
            // False when no history is loaded or when the purchase description is null or empty.
            get { return this.PurchaseHistory != null && !string.IsNullOrEmpty(PurchaseHistory.Purchase.Description); }
        }

        #endregion

        #region Methodys

        /// <summary>
        /// duplicate selects the mode. Null opens a blank form, true duplicates the selected
        /// contract by its Id, and false opens a form prefilled for the selected customer. Only the
        /// two duplicate modes read SelectedItem, so only they check personal-data access.
        /// </summary>
        public void OnAddNewContract(bool? duplicate = null)
        {
            if (duplicate != null && !PersonalDataAccess.IsAuthorized(this.SelectedItem.IdCustomer))
            {
                MessageBox.ShowMessage(Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
                return;
            }

            var addModel = new PurchaseAddViewModel();

            bool show = duplicate == null
                ? addModel.Show()
                : (duplicate.Value ? addModel.ShowDuplicate(SelectedItem.Id) : addModel.Show(this.SelectedItem.IdCustomer));

            // On success, either the new contract (addModel.IdContract) is opened or the list is
            // reloaded, depending on the setting. When details are shown, the list is not
            // refreshed here.
            if (show)
            {
                if (Global.Settings.ShowContractDetailsAfterInsert)
                    OnShowContractDetails(addModel.IdContract);
                else
                    RefreshItems();
            }
        }

        public void OnShowContractDetails(int id)
        {
            new ContractViewer().ShowContract(id);
        }

        /// <summary>
        /// Disabled only for Type 1 rows and when no contract row is selected. The status checks
        /// happen later, inside OnProlongateContract.
        /// </summary>
        private bool CanProlongate()
        {
            return IsContract() && !(this.SelectedItem.Type == 1);
        }

        /// <summary>
        /// shiftOnly is false for the prolongation entry and true for the due-date shift entry.
        /// Both open the same payment dialog with event code 1, and the flag is passed through.
        /// </summary>
        private void OnProlongateContract(bool shiftOnly)
        {
            if (!PersonalDataAccess.IsAuthorized(this.SelectedItem.IdCustomer))
            {
                MessageBox.ShowMessage(Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
                return;
            }

            string error = null;

            // Canceled, Redeemed and Saled each stop the action with their own message, and the
            // first match wins. Any other status, such as Current or Overdue, passes.
            if (this.SelectedItem.Status == ContractStatus.Canceled)
                error = "Umowa została rozwiązana. Operacja przedłużenia umowy jest niedostępna!";
            else if (this.SelectedItem.Status == ContractStatus.Redeemed)
                error = "Umowa została odkupiona. Operacja przedłużenia umowy jest niedostępna!";
            else if (this.SelectedItem.Status == ContractStatus.Saled)
                error = "Towar został przejęty. Operacja przedłużenia umowy jest niedostępna!";

            if (error != null)
            {
                MessageBox.ShowMessage(error, true);
                return;
            }

            // History is loaded fresh rather than taken from PurchaseHistory, because that
            // property is null whenever ShowDetails is zero.
            PurchaseHistory purchase = _contractService.GetPurchaseHistory(SelectedItem.Id);

            var model = new PurchaseAddPaymentViewModel();

            if (model.Show(purchase, 1, shiftOnly))
                RefreshItems();
        }

        /// <summary>
        /// Only Type 2 or 4 rows whose status is Current or Overdue can be redeemed.
        /// </summary>
        private bool CanRedemption()
        {
            return IsContract() && this.SelectedItem.Type.IsOneOf(2, 4) && (this.SelectedItem.Status == ContractStatus.Current || this.SelectedItem.Status == ContractStatus.Overdue);
        }

        private void OnRedemptionContract()
        {
            if (!PersonalDataAccess.IsAuthorized(this.SelectedItem.IdCustomer))
            {
                MessageBox.ShowMessage(Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
                return;
            }

            var model = new AddInvoiceViewModel((int)InvoiceType.Redemption);
            // Status is checked on a freshly loaded Purchase rather than on the list row. A
            // redemption saved since the last refresh is therefore caught even though
            // CanRedemption passed on the row's older data.
            Purchase purchase = _contractService.GetPurchase(this.SelectedItem.Id);

            if (purchase.Status == ContractStatus.Redeemed)
            {
                MessageBox.ShowMessage("Umowa została już odkupiona. Nie można powtórnie dokonać odkupu towaru.", true);
                return;
            }

            if (model.Show(purchase))
                RefreshItems();
        }

        /// <summary>
        /// Cancellation applies only to Type 3 rows. Status is checked inside
        /// OnCancellationContract.
        /// </summary>
        private bool CanCancellation()
        {
            return IsContract() && this.SelectedItem.Type == 3;
        }

        private void OnCancellationContract()
        {
            if (!PersonalDataAccess.IsAuthorized(this.SelectedItem.IdCustomer))
            {
                MessageBox.ShowMessage(Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
                return;
            }

            string error = null;

            // Canceled and Saled are hard stops. Any other status continues to the date check.
            if (this.SelectedItem.Status == ContractStatus.Canceled)
                error = "Umowa została już rozwiązana. Operacja ponownego rozwiązania umowy jest niedostępna!";
            else if (this.SelectedItem.Status == ContractStatus.Saled)
                error = "Towar został przejęty. Operacja rozwiązania umowy jest niedostępna!";

            if (error != null)
            {
                MessageBox.ShowMessage(error, true);
                return;
            }

            // A null RedemptionDate becomes DateTime.MaxValue and never triggers the warning. The
            // comparison is strict, so a date of yesterday sets the warning and today's date does
            // not.
            if ((this.SelectedItem.RedemptionDate ?? DateTime.MaxValue) < DateTime.Today)
                error = "Upłynął już umowny termin odstąpienia od umowy.";

            // error can only be non-null here because of the date check, since any earlier error
            // already returned. The user may confirm and continue or decline and abort.
            if (error != null && !MessageBox.ShowQuestion($"{error}\nCzy na pewno chcesz rozwiązać umowę?"))
                return;

            PurchaseHistory purchase = _contractService.GetPurchaseHistory(this.SelectedItem.Id);

            var model = new PurchaseAddPaymentViewModel();

            // Same payment dialog as prolongation, opened with event code 16 instead of 1.
            if (model.Show(purchase, 16))
                RefreshItems();
        }

        /// <summary>
        /// Disabled only for Type 1 rows and when no contract row is selected.
        /// </summary>
        private bool CanAlienation()
        {
            return IsContract() && !(this.SelectedItem.Type == 1);
        }

        /// <summary>
        /// Validation runs in two stages. Errors in the first block stop the action; the second
        /// block only asks for confirmation.
        /// </summary>
        private void OnAlienation()
        {
            if (!PersonalDataAccess.IsAuthorized(this.SelectedItem.IdCustomer))
            {
                MessageBox.ShowMessage(Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
                return;
            }

            string error = null;
            // First match wins. The last branch blocks Type 2, 3 and 4 rows that are not overdue
            // unless the user holds role "88". Type 1 rows and holders of that role fall through
            // to the warning stage.
            if (this.SelectedItem.Status == ContractStatus.Canceled)
                error = "Umowa została rozwiązana. Operacja przejęcia towaru jest niedostępna!";
            else if (this.SelectedItem.Status == ContractStatus.Redeemed)
                error = "Umowa została odkupiona. Operacja przejęcia towaru jest niedostępna!";
            else if (this.SelectedItem.Status == ContractStatus.Saled)
                error = "Towar został już przejęty. Operacja powtórnego przejęcia towaru jest niedostępna!";
            else if (this.SelectedItem.Type.IsOneOf(2, 3, 4) && !PrincipalHelper.Principal.IsInRole("88") && !this.SelectedItem.IsOverDue())
                error = "Umowa nie jest zaległa. Nie masz uprawnień do przejęcia towaru, dla umów bieżących!";

            if (error != null)
            {
                MessageBox.ShowMessage(error, true);
                return;
            }

            // Warns when the row is not overdue at all. Otherwise, when OverdueDays has entries,
            // it warns when IsOverDue with the first entry's Key returns false. The message counts
            // whole days since RedemptionDate; a date ten days ago yields 10.
            if (!this.SelectedItem.IsOverDue())
                error = "Umowa nie jest zaległa. Nie powinno się przejmować towaru, dla umów bieżących.";
            else if (Global.Settings.OverdueDays.Any() && !this.SelectedItem.IsOverDue(Global.Settings.OverdueDays.First().Key))
                error = $"Upłynął okres {(DateTime.Today - this.SelectedItem.RedemptionDate.Value).Days} dni od terminu ważności umowy.";

            if (error != null && !MessageBox.ShowQuestion(error + "\nCzy na pewno chcesz wykonać operację przejęcia towaru?"))
                return;

            PurchaseHistory purchase = _contractService.GetPurchaseHistory(this.SelectedItem.Id);

            var model = new PurchaseAddAlienationViewModel();

            // The alienation dialog gets the history loaded just above and triggers a refresh only
            // on success.
            if (model.Show(purchase))
                RefreshItems();
        }

        private bool CanConfiscation()
        {
            // The same as IsContract. The status and stock checks are inside OnConfiscation.
            return IsContract();
        }

        private void OnConfiscation()
        {
            if (!PersonalDataAccess.IsAuthorized(this.SelectedItem.IdCustomer))
            {
                MessageBox.ShowMessage(Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
                return;
            }

            // Here history is loaded before validating, because the checks need its events and its
            // things.
            PurchaseHistory purchase = _contractService.GetPurchaseHistory(this.SelectedItem.Id);

            // Takes the latest Alienation event, or null when there is none.
            Alienation alienation = purchase.Events.OfType<Alienation>().LastOrDefault();

            string error = null;

            // First match wins. Type 1 rows skip the alienation requirement. The last branch fires
            // when no thing has Status 1 or 3; with an empty Things list, All returns true, so it
            // fires then too.
            if (this.SelectedItem.Status == ContractStatus.Canceled)
                error = "Umowa została rozwiązana. Operacja konfiskaty towaru jest niedostępna!";
            else if (this.SelectedItem.Status == ContractStatus.Redeemed)
                error = "Umowa została odkupiona. Operacja konfiskaty towaru jest niedostępna!";
            else if (this.SelectedItem.Type != 1 && alienation == null)
                error = "Umowa nie została przejęta. Operacja konfiskaty towaru jest niedostępna!";
            else if (purchase.Purchase.Things.All(x => x.Status != 1 && x.Status != 3))
                error = "Na magazynie nie ma dostępnego towaru z tej umowy!";

            if (error != null)
            {
                MessageBox.ShowMessage(error, true);
                return;
            }

            // Opens the removal dialog with InvoiceType.RemovalThing and refreshes only on
            // success.
            var model = new RemoveThingViewModel((int)InvoiceType.RemovalThing);

            if (model.Show(purchase))
                RefreshItems();
        }

        /// <summary>
        /// Loads the history, opens the contact-note dialog and reloads the list only on success.
        /// </summary>
        private void OnContactNote()
        {
            var purchase = _contractService.GetPurchaseHistory(this.SelectedItem.Id);

            var model = new ContractAddContactViewModel();

            if (model.Show(purchase))
                RefreshItems();
        }

        public void OnDeleteContract()
        {
            if (!PersonalDataAccess.IsAuthorized(this.SelectedItem.IdCustomer))
            {
                MessageBox.ShowMessage(Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
                return;
            }

            // Deletion stops when a Sale is among the events, because its sales document must be
            // removed from the sales register first.
            Sale sel = _contractService.GetPurchaseHistory(this.SelectedItem.Id).Events.OfType<Sale>().LastOrDefault();
            // The sales document's number is shown so the user knows which document to remove from
            // the sales register first.
            if (sel != null)
            {
                Invoice invoice = sel.Invoice;
                MessageBox.ShowMessage($"Uwaga! Z umową związany jest dokument sprzedaży o numerze: \n'{invoice.InvoiceNo}'\n\nJeśli chcesz usunąć umowę musisz wcześniej usunąć ten dokument z rejestru sprzedaży.", false);
                return;
            }

            // A user with role "92" but not "90" may delete only the company's last purchase
            // contract. Because of short-circuit &&, the service check runs only for such users.
            if (PrincipalHelper.Principal.IsInRole("92")
                && !PrincipalHelper.Principal.IsInRole("90")
                && !_contractService.IsLastPurchaseContract(this.SelectedItem.ContractNo, Global.IdCompany))
            {
                MessageBox.ShowMessage("Uwaga! Posiadasz uprawnienia pozwalające na usunięcie wyłącznie ostatniej umowy kupna-sprzedaży.", true);
                return;
            }

            if (MessageBox.ShowQuestion($"Usuwasz umowę kupna-sprzedaży {this.SelectedItem.ContractNo}.\n\nOperacja ta związana jest z usunięciem wszystkich danych związanych z umową. Spowoduje zmianę rejestru sprzedaży i stanu kasy.\n\nCzy na pewno chcesz kontynuować?", true, true))
            {
                // The deletion is recorded with the current identity's name. The list is then
                // reloaded and the main window balance refreshed, since the confirmation text says
                // the deletion changes the cash state.
                _contractService.DeleteContract(this.SelectedItem.Id, PrincipalHelper.Identity.Name);
                RefreshItems();
                MainWindowModel.Current.RefreshBalance();
            }
        }

        /// <summary>
        /// op is 1, 2 or 3 depending on the Space key modifier. The mark is inverted on the row
        /// first, so the service saves the resulting Mark. The list is not reloaded.
        /// </summary>
        private void OnMarkContract(int op)
        {
            this.SelectedItem.InvertMark(op);

            _contractService.MarkContract(this.SelectedItem.Id, this.SelectedItem.Mark);
        }

        /// <summary>
        /// This is the only action here with its own null guard. A null ContractNo passes null for
        /// both ContractNo and Prefix.
        /// </summary>
        private void OnAddSchedule()
        {
            if (this.SelectedItem == null)
                return;

            new ScheduleUpdateViewModel
            {
                ContractNo = this.SelectedItem.ContractNo?.ToShortString(),
                Prefix = this.SelectedItem.ContractNo?.Prefix,
            }.Show();
        }

        #endregion

        #region Print and Export

        /// <summary>
        /// op only changes the confirmation text and the report title; op 1 uses the first wording
        /// and any other value uses the second. The data is the same in both cases.
        /// </summary>
        public void OnPrintRegistry(int op)
        {
            ReportViewer.DoPrintout($"Czy na pewno chcesz wydrukować {(op == 1 ? "rejestr" : "ewidencję")} umów kupna-sprzedaży?",
                viewer =>
                {
                    // A separate loader for the print row type copies the live loader's filter and
                    // sort, so the printout matches the list on screen.
                    var loader = _contractService.GetDataLoader(typeof(PurchasePrintView));

                    var filter = _contractLoader.GetFilter();
                    loader.SetFilter(filter);
                    loader.SetSort(_contractLoader.GetSort());

                    // Static like PurchaseView.StatusBuilder, so it is set before any print rows
                    // are loaded.
                    PurchasePrintView.StatusBuilder = new PurchaseStatusBuilder(Global.Settings.OverdueDays);

                    IList<PurchasePrintView> list = loader.GetDataItems<PurchasePrintView>();
                    PurchasePrintView summary = _contractService.GetPurchasePrintSummary(filter);

                    // The service-computed summary is appended as the final row of the printed
                    // table.
                    list.Add(summary);

                    viewer
                        .AddTableCodes(new PurchaseViewCodes().GetTableCodes(list, false), this.Filter.CriterionDescription)
                        .Generate(op == 1 ? "Rejestr umów - umowy kupna sprzedaży" : "Rejestr umów - ewidencja kupna sprzedaży");
                });
        }

        public void OnExportRegistry()
        {
            // Uses the inherited DoExport with only a title. The .xml export passes its own
            // writer.
            DoExport("Rejestr umów - umowy kupna sprzedaży");
        }

        public void OnExportXml()
        {
            DoExport("Rejestr umów - umowy kupna sprzedaży", ".xml",
                (file, xslt) =>
                {
                    // Select is lazy, so the per-row GetPurchaseHistory calls happen, one per
                    // loaded item, only as the serializer enumerates.
                    var purchases = _contractLoader.GetDataItems<PurchaseView>().Select(x => _contractService.GetPurchaseHistory(x.Id));

                    // _filter is the snapshot from the last RefreshItems, not the live Filter.
                    new PurchasesSerializer().Serialize(purchases, _filter).Export(file, xslt);
                }, true);
        }

        #endregion

        #region Details

        private void OnPrintDocument()
        {
            if (!PersonalDataAccess.IsAuthorized(this.SelectedItem.IdCustomer))
            {
                MessageBox.ShowMessage(Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
                return;
            }

            // Opens the stored contract document for the selected row after the personal-data
            // access check.
            new ContractViewer().ShowDocument(this.SelectedItem.Id, (int)DocumentType.Contract);
        }

        protected void OnPrintDetails()
        {
            // The cached history is reused when it belongs to the selected row; otherwise it is
            // reloaded. With ShowDetails zero, PurchaseHistory is null, the ?. expression yields
            // null, and that never equals an int Id, so the history loads.
            if (SelectedItem != null && SelectedItem.Id != PurchaseHistory?.Contract.Id)
                PurchaseHistory = _contractService.GetPurchaseHistory(SelectedItem.Id);

            ReportViewer.DoPrintout(null,
                viewer =>
                {
                    viewer
                        .AddPlainCodes(new PurchaseCodes(Global.Settings).GetItemCodes(PurchaseHistory), null)
                        .AddTableCodes(new EventCodes().GetTableCodes(PurchaseHistory.Events))
                        .AddTableCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions).GetTableCodes(PurchaseHistory.Contract.Things))
                        .Generate("Umowy - historia umowy kupna sprzedaży");
                });
        }

        private void OnPrintPcc()
        {
            // The company comes from the current identity and feeds both the question below and
            // the PCC codes.
            Core.Services.Model.Config.Company crp = PrincipalHelper.Identity.Company;

            // The user is asked only when the company has a plenipotentiary first or last name.
            // Otherwise short-circuit && gives false without asking.
            bool showPlenipotentiaryOnPCC3 =
                (!string.IsNullOrEmpty(crp.PlenipotentiaryFirstName) || !string.IsNullOrEmpty(crp.PlenipotentiaryLastName))
                && MessageBox.ShowQuestion("Czy na deklaracji PCC-3 wyświetlić dane pełnomocnika?", false);

            IDataViewLoader loader = _contractService.GetDataLoader(typeof(PurchasePrintView));
            // A single print row is fetched by the selected Id through a fresh loader, independent
            // of the list's filter.
            PurchasePrintView pur = loader.GetDataItem<PurchasePrintView>(SelectedItem.Id);


            ReportViewer.DoPrintout(null,
                viewer =>
                {
                    viewer
                        .ClearPlainCodes()
                        .AddPlainCodes(new PccGlobalCodes(Global.Settings, showPlenipotentiaryOnPCC3).GetItemCodes(crp), null)
                        .AddPlainCodes(new PurchaseViewCodes().GetItemCodes(pur), null)
                        .Generate("Kasa - umowy kupna-sprzedaży powyżej 1 000,00 zł (deklaracje PCC-3)");
                });
        }

        #endregion
        
        #region FilterView

        internal void FilterByRedemptionDate(string filter)
        {
            // The filter is reset first, so only the single-day period set below applies.
            OnResetFilter();

            Filter.PeriodType = PeriodType.Current;
            // Both bounds get the same parsed day. DateTime.Parse uses the current culture and
            // throws when the text cannot be parsed.
            Filter.ToDate = Filter.FromDate = DateTime.Parse(filter);

            OnApplyFilter();
        }

        #endregion
    }
}
