/*
 * Lists the purchase contracts of the customer selected in the parent CustomersViewModel as a
 * filtered, virtualized list. SetCustomer puts that customer's id into the filter and reapplies
 * it. BuildItems loads rows through the events service data loader and fetches a purchase summary
 * for the same filter. The add, duplicate and show commands are active only while the parent
 * reports this view as active, and command-state refreshes are passed on to the parent.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Helpers;
using Ellenia.Core.Gui.Model;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Core.Services.Model.Security;
using Ellenia.Pawnshop.Gui.Helpers;
using Ellenia.Pawnshop.Gui.Model.Contracts;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using System.Collections.ObjectModel;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class CustomerPurchasesViewModel : FilteredListViewModel<CustomerPurchasesFilterModel, PurchasePrintView>, ICustomerDetailsViewModel
    {
        private readonly IEventsService _eventsService;
        private readonly CustomersViewModel _parent;

        /// <summary>
        /// StatusBuilder is set on the PurchasePrintView type, so it applies to every row. It is
        /// built from the overdue-day setting before Initialize runs.
        /// </summary>
        public CustomerPurchasesViewModel(CustomersViewModel parent)
        {
            _parent = parent;
            _eventsService = ServiceLocator.GetService<IEventsService>();
            PurchasePrintView.StatusBuilder = new PurchaseStatusBuilder(Global.Settings.OverdueDays);
            Initialize();
        }

        /// <summary>
        /// Add needs a customer selected in the parent, while duplicate and show need a purchase
        /// selected here. Insert triggers add and Return triggers show.
        /// </summary>
        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            return mcBuilder

                .AddNewCommand(new DelegateCommand(() => OnAddNewContract(false), OnCanAddNewContract), Resources.CMD_CONTRACTS_ADD, Resources.CMD_CONTRACTS_ADD_TOOLTIP, "80", "add.png", Key.Insert, () => _parent.IsActive(this))
                .AddNewCommand(new DelegateCommand(() => OnAddNewContract(true), IsSelectedItem), Resources.CMD_CONTRACTS_DUPLICATE, Resources.CMD_CONTRACTS_DUPLICATE_TOOLTIP, "81", "duplicate.png", Key.None, () => _parent.IsActive(this))
                .AddNewCommand(new DelegateCommand(() => OnShowContractDetails(SelectedItem.Id), IsSelectedItem), Resources.CMD_CONTRACTS_SHOW, Resources.CMD_CONTRACTS_SHOW_TOOLTIP, "70", "show.png", Key.Return, () => _parent.IsActive(this))
                .ToList();
        }

        /// <summary>
        /// DefaultContractSorting set lists ContractNo descending, otherwise ascending. The summary
        /// callback reads the loader's filter when it is called, so the summary matches whatever
        /// filter is active at that moment.
        /// </summary>
        protected override IList<PurchasePrintView> BuildItems()
        {
            var loader = _eventsService.GetDataLoader(typeof(PurchasePrintView));
            loader.SetSort(Global.Settings.DefaultContractSorting ? Order.Desc("ContractNo") : Order.Asc("ContractNo"));
            return new VirtualizingCollection<PurchasePrintView>(loader, new VirtualizingCollection<PurchasePrintView>.Summary(() =>
            {
                var filter = loader.GetFilter();
                return _eventsService.GetPurchasePrintSummary(filter);
            }), 100);
        }

        /// <summary>
        /// Passes the refresh up so the parent re-evaluates its commands as well; the null check
        /// covers a missing parent.
        /// </summary>
        public override void RefreshCommandsState()
        {
            base.RefreshCommandsState();
            if (_parent != null)
                _parent.RefreshCommandsState();
        }

        private void OnShowContractDetails(int id)
        {
            new ContractViewer().ShowPurchaseContract(id);
        }

        private bool OnCanAddNewContract()
        {
            return _parent.SelectedItem != null;
        }

        private void OnAddNewContract(bool duplicate)
        {

            // Blocks both new and duplicate contracts when the selected customer's personal data
            // isn't accessible, showing a message instead of the form.
            if (!PersonalDataAccess.IsAuthorized(_parent.SelectedItem.Id))
            {
                Core.Gui.Model.Base.MessageBox.ShowMessage(Core.Gui.Properties.Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);

                return;
            }

            var form = new PurchaseAddViewModel();

            // A duplicate starts from the selected purchase's id, and a new contract from the
            // parent's customer id. On success, the new contract is opened when
            // ShowContractDetailsAfterInsert is set; otherwise the list is reloaded.
            if (duplicate
                   ? form.ShowDuplicate(SelectedItem.Id)
                   : form.Show(_parent.SelectedItem.Id))
            {
                if (Global.Settings.ShowContractDetailsAfterInsert)
                    OnShowContractDetails(form.IdContract);
                else
                    RefreshItems();
            }
        }

        public string Title { get { return Resources.CUSTOMER_PURCHASES; } }
        /// <summary>
        /// Visible only to a principal in role "70".
        /// </summary>
        public bool Visible { get { return PrincipalHelper.Principal.IsInRole("70"); } }
        public bool FilterButtonVisible { get { return true; } }
        public bool FilterVisible { get { return _parent.FilterVisible; } }

        /// <summary>
        /// Raises FilterVisible first so the view re-reads the parent's value, then reapplies the
        /// filter for the new customer.
        /// </summary>
        public void SetCustomer(int customerId)
        {
            OnPropertyChanged(() => FilterVisible);
            Filter.IdCustomer = customerId;
            OnApplyFilter();
        }

        /// <summary>
        /// Called from outside when the parent's filter visibility changes; FilterVisible only
        /// mirrors the parent and cannot raise the change itself.
        /// </summary>
        public void OnFilterVisibleChanged()
        {
            OnPropertyChanged(() => FilterVisible);
        }

        /// <summary>
        /// Explicit implementation that exposes the base Commands collection through the interface.
        /// </summary>
        ObservableCollection<ModuleCommand> ICustomerDetailsViewModel.Commands
        {
            get { return Commands; }

        }
    }
}
