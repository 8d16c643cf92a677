/*
 * Shows the sales invoices of one customer as a tab among the customer details, with the customer
 * chosen through SetCustomer, which writes the id into the filter and reapplies it. BuildItems
 * builds a lazily loaded collection from a data loader that the events service supplies, and its
 * totals come from the filter that loader holds. A single command reloads the selected invoice and
 * opens its first sale in a ContractViewer. That command is tied to whether the parent reports
 * this tab as active.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Model;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Gui.Helpers;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Gui.Model
{
    /// <summary>
    /// Вкладка продаж клиента
    /// </summary>
    public class CustomerSalesViewModel : FilteredListViewModel<Core.Gui.Model.CustomerDetailsFilterModel, InvoiceView>, ICustomerDetailsViewModel
    {
        /// <summary>
        /// Used both for invoice queries and, cast to IDataLoaderService, as the source of the
        /// list's loader, so the registered service must implement both interfaces.
        /// </summary>
        readonly IEventsService _eventService;
        readonly CustomersViewModel _parent;
        /// <summary>
        /// Конструктор по соданию модели
        /// </summary>
        /// <param name="parent">Родительская модель.</param>
        public CustomerSalesViewModel(CustomersViewModel parent)
        {
            _parent = parent;
            _eventService = ServiceLocator.GetService<IEventsService>();
            Initialize();
        }
        /// <summary>
        /// Строит коллекцию выводимых элементов на основе фильтра
        /// </summary>
        protected override IList<InvoiceView> BuildItems()
        {
            var loader = ((IDataLoaderService)_eventService).GetDataLoader(typeof(InvoiceView));
            return new VirtualizingCollection<InvoiceView>(loader,
                                                           new VirtualizingCollection<InvoiceView>.Summary(() =>
                                                               {
                                                                   // The filter is read when the summary is requested,
                                                                   // not when the collection is built, so the totals
                                                                   // follow the filter the loader holds at that moment.
                                                                   var filter = loader.GetFilter();
                                                                   return _eventService.GetInvoicesSummary(filter);
                                                               }), 100);
        }

        /// <summary>
        /// Заполнение доступных комманд наименованиями и проверками условий доступности
        /// </summary>
        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            // The command can run only with a selected item, and IsActiveGui keeps it to the tab
            // the parent reports as active.
            return mcBuilder.AddNewCommand(new DelegateCommand(OnShowDocDetails, IsSelectedItem),
                                           Resources.CMD_INVOICE_SHOW, Resources.CMD_INVOICE_SHOW_TOOLTIP, "329", "show.png",
                                           System.Windows.Input.Key.Return, IsActiveGui)
                .ToList();
        }

        private void OnShowDocDetails()
        {
            if (SelectedItem == null) return;
            // The invoice is fetched again by id because the list row is only a view and its Sales
            // are loaded here.
            var selectedItem = _eventService.GetInvoice(SelectedItem.Id);
            // An invoice with null or empty Sales opens nothing.
            if (selectedItem.Sales != null && selectedItem.Sales.Any())
            {
                var viewer = new ContractViewer();
                // Only the first sale is shown, even when the invoice has several.
                viewer.ShowDocument(selectedItem.Sales.FirstOrDefault().Id, 1);
            }
        }

        /// <summary>
        /// Заголовок 
        /// </summary>
        public string Title
        {
            get { return Resources.CUSTOMER_SALES; }
        }
        /// <summary>
        /// Отображать вкладку
        /// </summary>
        public bool Visible
        {
            // Holding either role is enough to show the tab.
            get { return PrincipalHelper.Principal.IsInRole("329") || PrincipalHelper.Principal.IsInRole("250"); }
        }

        public bool FilterButtonVisible
        {
            get { return false; }
        }

        public void OnFilterVisibleChanged()
        {
        }

        /// <summary>
        /// Устанавливает клиента из Справочника
        /// </summary>
        /// <param name="customerId"></param>
        public void SetCustomer(int customerId)
        {
            // The customer id must be in the filter before OnApplyFilter runs.
            Filter.IdCustomer = customerId;
            OnApplyFilter();
        }

        /// <summary>
        /// Implemented explicitly to expose the base class Commands through the interface.
        /// </summary>
        ObservableCollection<ModuleCommand> ICustomerDetailsViewModel.Commands { get { return Commands; } }

        private bool IsActiveGui()
        {
            return _parent.IsActive(this);
        }
    }
}
