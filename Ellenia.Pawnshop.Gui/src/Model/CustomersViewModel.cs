/*
 * Drives the customer list screen: a filtered, virtualized list of customer rows sorted by name,
 * plus child view models that show the selected customer's loans, purchases, sales, details and
 * source of income on separate pages. Selecting a row or switching page calls RefreshDetails,
 * which passes the selected customer's id only to the child for the current page. The toolbar
 * joins the list's own commands with those of the loans, purchases and sales children. XML export
 * and import go through customer service loaders and XmlSerializer, and successful edits, deletes
 * or imports reload the list through RefreshItems.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Xml;
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.Model.Customers;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Gui.Reports;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Customers;
using Ellenia.Core.Gui.Helpers;
using System.Xml.Serialization;
using System;
using System.Threading;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace Ellenia.Pawnshop.Gui.Model
{
    /// <summary>
    /// List view model whose filter is CustomersFilterModel and whose rows are CustomerView items;
    /// it also owns the per-customer child view models shown beside the list.
    /// </summary>
    public class CustomersViewModel : FilteredListViewModel<CustomersFilterModel, CustomerView>
    {
        private ICustomerService _customerService;
        /// <summary>
        /// Loader behind the visible list, set in BuildItems and reused by OnPrint so the printout
        /// uses the list's own loader.
        /// </summary>
        private IDataViewLoader _customerLoader;
        /// <summary>
        /// Index of the shown detail page: 0 loans, 1 purchases, 2 sales, 3 details, 4 source of
        /// income, as mapped in RefreshDetails.
        /// </summary>
        private int _selectedPage;

        public CustomersViewModel(bool hasLoans)
        {
            _customerService = ServiceLocator.GetService<ICustomerService>();

            // The same flag also turns off XML import, through IsImportXmlEnabled.
            Filter.HasLoans = hasLoans;

            // init models
            CustomerLoansViewModel = new CustomerLoansViewModel(this);
            // The loans, purchases and sales children receive this instance, while the details and
            // source-of-income children are created without it.
            CustomerPurchasesViewModel = new CustomerPurchasesViewModel(this);
            CustomerSalesViewModel = new CustomerSalesViewModel(this);
            CustomerDetailsViewModel = new CustomerDetailsViewModel();
            CustomerSourceOfIncomeViewModel = new CustomerSourceOfIncomeViewModel();

            // Picks the first page the user's roles allow; for example, a user without the loans
            // role but with the purchases role starts on page 1, and a user with none of the three
            // roles starts on details (3). Page 4 is never the starting page.
            _selectedPage = LoansVisible ? 0 : PurchasesVisible ? 1 : SalesVisible ? 2 : 3;
        }

        #region Commands

        /// <summary>
        /// Builds the list's commands in toolbar order; edit, state change and delete are enabled
        /// only with a selected row, and print and export only when the list has items.
        /// </summary>
        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            IList<ModuleCommand> commands = mcBuilder.
                AddNewCommand(new DelegateCommand(OnAddNewCustomer), Resources.CMD_CUSTOMERS_ADD, Resources.CMD_CUSTOMERS_ADD_TOOLTIP, "110", "add.png", Key.Insert).
                AddNewCommand(new DelegateCommand(OnEditCustomer, IsSelectedItem), Resources.CMD_CUSTOMERS_EDIT, Resources.CMD_CUSTOMERS_EDIT_TOOLTIP, "110", "edit.png", Key.Return).
                AddNewCommand(new DelegateCommand(OnChanageCustomerState, IsSelectedItem), Resources.CMD_CUSTOMERS_CHANGE_STATE, Resources.CMD_CUSTOMERS_CHANGE_STATE_TOOLTIP, "125", "set.png").
                AddNewCommand(new DelegateCommand(OnDeleteCustomer, IsSelectedItem), Resources.CMD_CUSTOMERS_DEL, Resources.CMD_CUSTOMERS_DEL_TOOLTIP, "120", "delete.png", Key.Delete).
                AddNewCommand(new DelegateCommand(OnPrint, ContainsItems), Resources.CMD_CUSTOMERS_PRINT, Resources.CMD_CUSTOMERS_PRINT_TOOLTIP, "130", "print.png", Key.F5).
                AddNewGroup(Resources.CMD_STORE_EXPORT, Resources.CMD_CUSTOMERS_EXPORT_TOOLTIP, "140", "export.png", new[] { new ModuleCommand()
                {
                    Name = Resources.CMD_CUSTOMERS_EXPORT_CSV,
                    Tooltip = Resources.CMD_CUSTOMERS_EXPORT_CSV_TOOLTIP,
                    Image = "export.png",
                    IsPermitted = true,
                    Command = new DelegateCommand(OnExport, ContainsItems)
                }, new ModuleCommand()
                {
                    Name = Resources.CMD_CUSTOMERS_EXPORT_XML,
                    Tooltip = Resources.CMD_CUSTOMERS_EXPORT_XML_TOOLTIP,
                    Image = "export.png",
                    IsPermitted = true,
                    Command = new DelegateCommand(OnExportXml, ContainsItems)
                } }).
                AddNewCommand(new DelegateCommand(OnImportXml), Resources.CMD_CUSTOMERS_IMPORT_XML, Resources.CMD_CUSTOMERS_IMPORT_XML_TOOLTIP, "144", "import.png", Key.F10, () => IsImportXmlEnabled())
                .AddSeparator()
                .ToList();

            // Child commands are appended after the separator, so they follow the list's own
            // commands.
            foreach (ModuleCommand command in ((ModuleViewModel)CustomerLoansViewModel).Commands)
                commands.Add(command);

            foreach (ModuleCommand command in ((ModuleViewModel)CustomerPurchasesViewModel).Commands)
                commands.Add(command);

            foreach (ModuleCommand command in ((ModuleViewModel)CustomerSalesViewModel).Commands)
                commands.Add(command);

            return commands;
        }

        #endregion Commands

        #region Items & Properties

        protected override IList<CustomerView> BuildItems()
        {
            // Keeps the loader in a field so OnPrint can read the same data later.
            _customerLoader = _customerService.GetDataLoader(typeof(CustomerView));
            _customerLoader.SetSort(Order.Asc("Name"));
            // Rows are fetched through the loader as the collection is read rather than all at
            // once.
            return new VirtualizingCollection<CustomerView>(_customerLoader);
        }

        protected override void RefreshItems()
        {
            // Clears the loans child's customer id before the list reloads, so the loans page does
            // not keep showing the previous customer.
            CustomerLoansViewModel.Filter.IdCustomer = 0;
            base.RefreshItems();
        }

        protected override void OnSelectedItemChanged()
        {
            base.OnSelectedItemChanged();
            RefreshDetails();
        }

        /// <summary>
        /// Only the child for the current page gets the new customer id; the other pages are
        /// updated when the user switches to them, since the SelectedPage setter calls this again.
        /// With no selection the id passed is 0.
        /// </summary>
        private void RefreshDetails()
        {
            int customerId = SelectedItem == null ? 0 : SelectedItem.Id;
            switch (SelectedPage)
            {
                case 0:
                    CustomerLoansViewModel.Filter.IdCustomer = customerId;
                    CustomerLoansViewModel.OnApplyFilter();
                    break;

                case 1:
                    CustomerPurchasesViewModel.Filter.IdCustomer = customerId;
                    CustomerPurchasesViewModel.OnApplyFilter();
                    break;

                case 2:
                    CustomerSalesViewModel.Filter.IdCustomer = customerId;
                    CustomerSalesViewModel.OnApplyFilter();
                    break;

                case 3:
                    CustomerDetailsViewModel.SetCustomer(customerId);
                    break;

                case 4:
                    CustomerSourceOfIncomeViewModel.SetCustomer(customerId);
                    break;
            }
        }

        public int SelectedPage
        {
            get { return _selectedPage; }
            set
            {
                // The field must be stored first, so that RefreshDetails switches on the new page
                // and not the old one.
                SetProperty(ref _selectedPage, value, () => SelectedPage);
                RefreshDetails();
                RefreshCommandsState();
            }
        }

        public CustomerLoansViewModel CustomerLoansViewModel { get; set; }

        public CustomerPurchasesViewModel CustomerPurchasesViewModel { get; set; }

        public CustomerDetailsViewModel CustomerDetailsViewModel { get; set; }

        public CustomerSalesViewModel CustomerSalesViewModel { get; set; }

        public CustomerSourceOfIncomeViewModel CustomerSourceOfIncomeViewModel { get; set; }

        #endregion Items & Properties

        #region Commands handling

        /// <summary>
        /// The list is reloaded only when the dialog's Show returns true.
        /// </summary>
        public void OnAddNewCustomer()
        {
            CustomerUpdateViewModel customerUpdateModel = new CustomerUpdateViewModel();
            if (customerUpdateModel.Show()) RefreshItems();
        }

        public void OnEditCustomer()
        {
            // Loads the full customer record by id for editing; SelectedItem is not null here
            // because the command is enabled only with a selected row.
            CustomerUpdateViewModel customerUpdateModel = new CustomerUpdateViewModel(_customerService.GetCustomer(SelectedItem.Id));
            if (customerUpdateModel.Show()) RefreshItems();
        }

        public void OnDeleteCustomer()
        {
            // The service decides whether deletion is allowed; if not, an information message is
            // shown and nothing is asked or deleted.
            if (!_customerService.CanDeleteCustomer(SelectedItem.Id))
            {
                MessageBox.ShowMessage("Nie można usunąć osoby. Wybrana osoba posiada zarejestrowane umowy lub faktury sprzedaży.", false);
                return;
            }

            // Deletion happens only after the user confirms the question.
            if (MessageBox.ShowQuestion("Czy na pewno chcesz usunąć dane wybranej osoby?", false))
            {
                _customerService.DeleteCustomer(SelectedItem.Id);
                RefreshItems();
            }
        }

        public void OnChanageCustomerState()
        {
            CustomerChangeStateViewModel customerChangeState = new CustomerChangeStateViewModel();
            // The dialog receives the selected customer's id and the list reloads only when it
            // reports a change.
            if (customerChangeState.Show(SelectedItem.Id)) RefreshItems();
        }

        public void OnPrint()
        {
            ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować listę klientów?", (viewer) =>
                 {
                     // Reads the items through the list's loader, so the printout follows the
                     // loader set up in BuildItems.
                     var loader = _customerLoader.GetDataItems<CustomerView>();
                     // The filter's criterion description is passed along with the table codes.
                     viewer.AddTableCodes(new CustomerCodes().GetTableCodes(loader, false), Filter.CriterionDescription).Generate("Klienci - pożyczkobiorcy");
                 });
        }

        public void OnExport()
        {
            DoExport("Klienci - pożyczkobiorcy");
        }
        #endregion Commands handling

        #region XmlOperations
        private void OnExportXml()
        {
            try
            {
                // The export uses the same criteria as the list filter.
                IList<ICriterion> criterions = Filter.BuildCriterions();

                // Export is refused, with a message, when any simple criterion targets the Address
                // property.
                if (criterions.OfType<SimpleExpression>().Any(x => x.PropertyName == "Address"))
                {
                    MessageBox.ShowMessage("Opcja importu danych XML z użyciem filtru 'Adres' jest niedostępna.", false);
                    return;
                }

                if (!MessageBox.ShowQuestion(Core.Gui.Properties.Resources.MODULE_LIST_EXPORT_CONFIRMATION, false))
                {
                    return;
                }

                // The file name is fixed, so each export writes to the same path in the exports
                // folder.
                var exportPath = Core.Gui.Folders.ExportsPath + "klienci.xml";

                using (new OverrideCursor(Cursors.Wait))
                {
                    // A separate loader for full Customer entities rather than CustomerView rows;
                    // it gets the filter criteria but no sort is set here.
                    IDataViewLoader customerLoader = _customerService.GetDataLoader(typeof(Customer));
                    customerLoader.SetFilter(criterions);

                    IList<Customer> customers = customerLoader.GetDataItems<Customer>();

                    var formatter = new XmlSerializer(typeof(List<Customer>));

                    // The writer is disposed right after serialization, closing the file before
                    // the message that shows its path.
                    using (var sw = new StreamWriter(exportPath))
                        formatter.Serialize(sw, customers);
                }

                ExportMessageBox.ShowMessage(string.Format(Core.Gui.Properties.Resources.MODULE_LIST_EXPORT_MESSAGE, exportPath), exportPath);

            }
            catch (Exception e)
            {
                // Any failure in the steps above is reported with the resource error text and the
                // exception.
                MessageBox.ShowError(Resources.CUSTOMERS_EXPORT_XML_ERROR, e);
            }
        }

        private void OnImportXml()
        {
            try
            {
                var dlg = new OpenFileDialog
                {
                    InitialDirectory = Core.Gui.Folders.ExportsPath,
                    DefaultExt = ".xml",
                    Filter = "Pliki importu klientów (*.xml)|*.xml"
                };

                // ShowDialog returns a nullable bool, so cancel or close (false or null) both end
                // the import.
                if (dlg.ShowDialog() != true)
                {
                    return;
                }

                // Confirmation is requested only when customers already exist; with an empty store
                // the import runs without a question.
                if (_customerService.GetDataLoader(typeof(Customer)).GetDataCount() > 0 && !MessageBox.ShowQuestion(Resources.CUSTOMERS_IMPORT_XML_CONFIRMATION, true, true))
                {
                    return;
                }

                using (new OverrideCursor(Cursors.Wait))
                {
                    var serializer = new XmlSerializer(typeof(List<Customer>));
                    using (Stream reader = new FileStream(dlg.FileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        // DTDs are prohibited and no resolver is set, so external entities in the
                        // file are not resolved.
                        var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                        using (XmlReader xmlReader = XmlReader.Create(reader, settings))
                        {
                            // The serializer produces a List<Customer>, which is cast to
                            // IList<Customer> before being handed to the service.
                            IList<Customer> customers = (IList<Customer>)serializer.Deserialize(xmlReader);
                            _customerService.ImportData(customers);
                        }
                    }
                }

                // Reloads the list after the wait cursor's using block has ended.
                RefreshItems();

            }
            catch (Exception e)
            {
                MessageBox.ShowError(Resources.CUSTOMERS_IMPORT_XML_ERROR, e);
            }
        }
        #endregion

        #region Helpers

        private bool IsImportXmlEnabled()
        {
            // Import is available only on the screen built with hasLoans set to false.
            return !Filter.HasLoans;
        }

        public bool LoansVisible
        {
            // Role checks use the current thread principal, with the role names passed as they
            // are.
            get { return Thread.CurrentPrincipal.IsInRole("0"); }
        }

        public bool PurchasesVisible
        {
            get { return Thread.CurrentPrincipal.IsInRole("70"); }
        }

        public bool SalesVisible
        {
            // Sales is shown when the user has either of the two roles.
            get { return Thread.CurrentPrincipal.IsInRole("329") || Thread.CurrentPrincipal.IsInRole("250"); }
        }

        internal bool IsActive(int page)
        {
            // Lets child view models check whether their page is the one currently shown.
            return SelectedPage == page;
        }

        internal void FilterByPesel(string pesel)
        {
            // Resetting first clears any other criteria, so after this call the list is filtered
            // by PESEL alone.
            OnResetFilter();
            Filter.Pesel = pesel;
            OnApplyFilter();
        }

        #endregion Helpers
    }
}
