/*
 * Drives the customer list screen by loading a Name-sorted, virtualized list of CustomerView rows
 * through the customer service's data loader. It exposes toolbar commands to add, edit, change
 * state, delete or anonymize, print, export and import customers. The base list class calls
 * BuildCommands and BuildItems and reports selection changes. Both a selection change and a
 * CurrentPage change run RefreshDetails, so the active detail page always gets the selected
 * customer's id. Actions on one customer first check PersonalDataAccess.IsAuthorized and stop with
 * a message when it is denied. Actions that change data call RefreshItems so the list reloads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Helpers;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Model.Customers;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Core.Services.Model.Security;
using Microsoft.Win32;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Gui.Properties;
using System.Xml.Serialization;

namespace Ellenia.Core.Gui.Model
{
    public class CustomersViewModel : FilteredListViewModel<CustomersFilterModel, CustomerView>
    {   
        /// <summary>
        /// Resolved once from ServiceLocator in the constructor; every load, delete, anonymize,
        /// update and import in this class goes through it.
        /// </summary>
        private readonly ICoreCustomerService _customerService;
        /// <summary>
        /// Assigned only in BuildItems, so OnPrint, which reads rows through it, needs BuildItems
        /// to have run first; it is the same loader that backs the visible list.
        /// </summary>
        protected IDataViewLoader _customerLoader;
        /// <summary>
        /// Held as a delegate and invoked at each use, such as opening the edit dialogs or choosing
        /// the label printer, rather than read once here.
        /// </summary>
        private readonly Func<CoreSettings> _getSettings;

        /// <summary>
        /// Detail pages shown beside the list; their commands are appended to the toolbar in
        /// BuildCommands.
        /// </summary>
        private IList<ICustomerDetailsViewModel> _details;
        /// <summary>
        /// Only this page receives the selected customer's id; it can be null when no page in
        /// Details is Visible.
        /// </summary>
        private ICustomerDetailsViewModel _currentPage;
        private bool _filterVisible;

        /// <summary>
        /// hasLoans goes onto the filter, and the Import XML command is enabled only while
        /// Filter.HasLoans is false.
        /// </summary>
        public CustomersViewModel(bool hasLoans, Func<CoreSettings> getSettings)
            : base()
        {
            _customerService = ServiceLocator.GetService<ICoreCustomerService>();
            _getSettings = getSettings;

            Filter.HasLoans = hasLoans;
            // Assigning through the property rather than the field also picks the first Visible
            // page as the current page.
            Details = new List<ICustomerDetailsViewModel> 
            {
                new CustomerDetailsViewModel(), 
                new CustomerSourceOfIncomeViewModel()
            };
            
        }

        #region Base impl
        
        /// <summary>
        /// Builds the list-level commands in a fixed order, ends them with a separator, then
        /// appends each detail page's commands. The string codes and icon names are passed to the
        /// builder as they are.
        /// </summary>
        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            // Commands guarded by IsSelectedItem are disabled without a selected row; the
            // whole-list print and export entries are guarded by ContainsItems instead.
            IList<ModuleCommand> result = mcBuilder.AddNewCommand(new DelegateCommand(OnAddNewCustomer),
                                                                  Resources.CMD_CUSTOMERS_ADD,
                                                                  Resources.CMD_CUSTOMERS_ADD_TOOLTIP,
                                                                  "110", "add.png", Key.Insert)
                                                   .AddNewCommand(new DelegateCommand(OnEditCustomer, IsSelectedItem),
                                                                  Resources.CMD_CUSTOMERS_EDIT,
                                                                  Resources.CMD_CUSTOMERS_EDIT_TOOLTIP,
                                                                  "110", "edit.png", Key.Return)
                                                   .AddNewCommand(new DelegateCommand(OnChanageCustomerState, IsSelectedItem),
                                                                  Resources.CMD_CUSTOMERS_CHANGE_STATE,
                                                                  Resources.CMD_CUSTOMERS_CHANGE_STATE_TOOLTIP,
                                                                  "125", "set.png")
                                                   .AddNewCommand(new DelegateCommand(OnDeleteCustomer, IsSelectedItem),
                                                                  Resources.CMD_CUSTOMERS_DEL,
                                                                  Resources.CMD_CUSTOMERS_DEL_TOOLTIP,
                                                                  "120", "delete.png")
                                                   .AddNewCommand(new DelegateCommand(OnDeleteUnusedCustomers),
                                                                  Resources.CMD_CUSTOMERS_UNUSED_DEL,
                                                                  Resources.CMD_CUSTOMERS_UNUSED_DEL_TOOLTIP,
                                                                  "121", "delete.png")                                                                 
                                                  .AddNewGroup(Resources.CMD_CUSTOMERS_PRINT,
                                                                  Resources.CMD_CUSTOMERS_PRINT_TOOLTIP,
                                                                  "130", "print.png", new[] {
                                                                  new ModuleCommand(new DelegateCommand(OnPrint, ContainsItems),
                                                                  Resources.CMD_CUSTOMERS_PRINT_ITEMS, "130", "print.png"),
                                                                  new ModuleCommand(new DelegateCommand(OnPrintItem, IsSelectedItem),
                                                                  Resources.CMD_CUSTOMERS_PRINT_ITEM, "130", "print.png"),
                                                                  new ModuleCommand(new DelegateCommand(OnPrintSms, IsSelectedItem),
                                                                  Resources.CMD_CUSTOMERS_PRINT_SMS, "130", "print.png"),
                                                                  new ModuleCommand(new DelegateCommand(OnPrintLabel, IsSelectedItem),
                                                                  Resources.CMD_CUSTOMERS_PRINT_LABEL, "130", "print.png") })
                                                  .AddNewGroup(Resources.CMD_CUSTOMERS_EXPORT,
                                                                  Resources.CMD_CUSTOMERS_EXPORT_TOOLTIP,
                                                                  "140", "export.png", new[] {
                                                                  new ModuleCommand(new DelegateCommand(OnExport, ContainsItems),
                                                                  Resources.CMD_CUSTOMERS_EXPORT_CSV, "140", "export.png"),
                                                                  new ModuleCommand(new DelegateCommand(OnExportXml, ContainsItems),
                                                                  Resources.CMD_CUSTOMERS_EXPORT_XML, "140", "export.png"),
                                                                  new ModuleCommand(new DelegateCommand(OnExportItemXml, IsSelectedItem),
                                                                  Resources.CMD_CUSTOMERS_EXPORT_ITEM_XML, "140", "export.png") }) 
                                                  .AddNewCommand(new DelegateCommand(OnImportXml),
                                                                  Resources.CMD_CUSTOMERS_IMPORT_XML,
                                                                  Resources.CMD_CUSTOMERS_IMPORT_XML_TOOLTIP,
                                                                  "144", "import.png", Key.F10,
                                                                  () => !Filter.HasLoans)   
                                                  .AddSeparator()                         
                                                  .ToList();

            // Pages whose Commands is null are skipped, and page commands keep the order of
            // Details, so the customer details page comes before the source of income page.
            foreach (ModuleCommand item in Details.Where(x => x.Commands != null).SelectMany(x => x.Commands))
            {
                result.Add(item);
            }

            return result;
        }

        /// <summary>
        /// Each call creates a new loader and replaces _customerLoader, so later prints read
        /// through the loader behind the current list.
        /// </summary>
        protected override IList<CustomerView> BuildItems()
        {
            _customerLoader = _customerService.GetDataLoader(typeof(CustomerView));
            _customerLoader.SetSort(Order.Asc("Name"));

            // The collection is built over the loader instead of a materialized list, so rows are
            // fetched through _customerLoader on demand.
            return new VirtualizingCollection<CustomerView>(_customerLoader, 100);
        }

        /// <summary>
        /// Only delegates to the base reload; no extra work is done here.
        /// </summary>
        protected override void RefreshItems()
        {
            base.RefreshItems();
        }

        protected override void OnSelectedItemChanged()
        {
            // The base handling runs before the detail page is updated.
            base.OnSelectedItemChanged();

            RefreshDetails();
        }

        

        /// <summary>
        /// Pushes the selected id into the current page only; the other pages receive it when they
        /// become current, because the CurrentPage setter also calls this method.
        /// </summary>
        private void RefreshDetails()
        {
            // With no selection the page is given id 0.
            int customerId = SelectedItem != null ? SelectedItem.Id : 0;

            if (CurrentPage != null)
            {
                CurrentPage.SetCustomer(customerId);
            }
        }
        #endregion

        public IList<ICustomerDetailsViewModel> Details
        {
            get { return _details; }
            set
            {
                SetProperty(ref _details, value, () => Details);

                // Writes the field directly, bypassing the CurrentPage setter, so here no change
                // notification is raised and neither RefreshDetails nor RefreshCommandsState runs.
                _currentPage = value.FirstOrDefault(x => x.Visible);
            }
        }

        public ICustomerDetailsViewModel CurrentPage
        {
            get { return _currentPage; }
            set
            {
                SetProperty(ref _currentPage, value, () => CurrentPage);
                // FilterButtonVisible is read from the current page, so it is re-announced
                // whenever the page changes.
                OnPropertyChanged(() => FilterButtonVisible);

                // The new page first receives the selected customer, then command states are
                // refreshed for the new page.
                RefreshDetails();
                RefreshCommandsState();
            }
        }

        public bool FilterButtonVisible
        {
            // Has no backing field; the value always comes from whichever page is current.
            get { return CurrentPage.FilterButtonVisible; }
        }

        public bool FilterVisible
        {
            get { return _filterVisible; }
            set
            {
                SetProperty(ref _filterVisible, value, () => FilterVisible);

                if (CurrentPage != null)
                {
                    // Lets the current page react to the filter panel being shown or hidden;
                    // nothing happens when no page is current.
                    CurrentPage.OnFilterVisibleChanged();
                }
            }
        }

        #region Commands
        #region Actions
        public void OnAddNewCustomer()
        {
            // The empty string in place of a customer opens the dialog for a new record; the list
            // reloads only when Show returns true.
            CustomerUpdateViewModel vm = new CustomerUpdateViewModel("", _getSettings);
            if (vm.Show())
            {
                RefreshItems();
            }
        }

      
        public void OnEditCustomer()
        {
            // The same personal-data check guards every action that opens or outputs one selected
            // customer.
            if (!PersonalDataAccess.IsAuthorized(SelectedItem.Id))
            {
                MessageBox.ShowMessage(Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
                return;
            }

            // Fetches the full Customer from the service instead of editing the lighter
            // CustomerView row.
            CustomerUpdateViewModel vm = new CustomerUpdateViewModel(_customerService.GetCustomer(SelectedItem.Id), _getSettings);
            if (vm.Show())
            {
                RefreshItems();
            }
        }
       

        public void OnDeleteCustomer()
        {
            if (!PersonalDataAccess.IsAuthorized(SelectedItem.Id))
            {
                MessageBox.ShowMessage(Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
                return;
            }

            // Two paths: a customer the service says cannot be deleted is offered irreversible
            // anonymization; otherwise a plain delete confirmation is shown. In both paths the
            // list reloads only after the operation runs.
            if (!_customerService.CanDeleteCustomer(SelectedItem.Id))
            {
                if (MessageBox.ShowQuestion("Wybrana osoba jest powiązana z innymi danymi. \nNie można usunąć jej danych, ale można je zanonimizować.\nOperacja anonimizacji jest nieodracalna, po jej wykonaniu dane klienta staną się nieczytelne. Operacja anonimizacji nie będzie miała wpływu na wystawione dokumenty (faktury i umowy), dla których wymagalność danych klienta określona jest przez przepisy prawne.\n\nCzy na pewno chcesz zanonimizować dane klienta?", true, false))
                {
                    _customerService.AnonimizeCustomer(SelectedItem.Id);
                    RefreshItems();
                }
            }
            else if (MessageBox.ShowQuestion("Czy na pewno chcesz usunąć dane wybranej osoby?"))
            {
                _customerService.DeleteCustomer(SelectedItem.Id);
                RefreshItems();
            }
        }

        public void OnDeleteUnusedCustomers()
        {
            // After confirmation, the service removes every customer that has no linked data, in
            // one call.
            if (MessageBox.ShowQuestion("Czy na pewno chcesz usunąć dane osób, które nie mają innych powiązanych ze sobą danych? \nOperacja jest nieodwracalna, po jej wykonaniu dane tych klientów zostaną trwale usunięte.", true, true))
            {
                _customerService.DeleteUnusedCustomers();
            }
        }

        #region Status
        public void OnChanageCustomerState()
        {
            if (!PersonalDataAccess.IsAuthorized(SelectedItem.Id))
            {
                MessageBox.ShowMessage(Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
                return;
            }

            CustomerChangeStateViewModel viewModel = new CustomerChangeStateViewModel();

            // The dialog receives only the id; the list reloads when it reports success.
            if (viewModel.Show(SelectedItem.Id))
            {
                RefreshItems();
            }
        }
        #endregion

        #region Print
        /// <summary>
        /// Prints the whole list, adding the filter's CriterionDescription to the table report.
        /// </summary>
        public virtual void OnPrint()
        {
            ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować listę klientów?",
                                     (viewer) =>
                                     {
                                         // Rows come through the same loader as the visible list
                                         // rather than through the virtualized collection.
                                         IList<CustomerView> dataList = _customerLoader.GetDataItems<CustomerView>();

                                         viewer.AddTableCodes(new CustomerCodes().GetTableCodes(dataList), Filter.CriterionDescription).Generate("Klienci");
                                     });
        }

        public virtual void OnPrintItem()
        {
            if (!PersonalDataAccess.IsAuthorized(SelectedItem.Id))
            {
                MessageBox.ShowMessage(Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
                return;
            }

            ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować dane wybranego klienta?",
                                     (viewer) =>
                                     {
                                         // Uses the CustomerView row already selected, so no
                                         // service call is made for this printout.
                                         viewer.AddPlainCodes(new CustomerCodes().GetItemCodes(SelectedItem), null).
                                                Generate("Klienci - dane klienta");
                                     });
        }

        public virtual void OnPrintSms()
        {
            if (!PersonalDataAccess.IsAuthorized(SelectedItem.Id))
            {
                MessageBox.ShowMessage(Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
                return;
            }

            ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować zgodę na powiadomienia SMS?",
                                     (viewer) =>
                                     {
                                         viewer.AddPlainCodes(new CustomerCodes().GetItemCodes(SelectedItem), null).
                                                Generate("Klienci - zgoda na kontakt");

                                         // After the consent form is generated, the stored
                                         // customer is reloaded; if consent is not yet set, the
                                         // user may record it, and the change is saved through the
                                         // service.
                                         Customer customer = _customerService.GetCustomer(SelectedItem.Id);

                                         if (customer != null && !customer.SmsConsent)
                                         {
                                             if (MessageBox.ShowQuestion("Czy zaznaczyć zgodę na powiadomienia SMS w danych klienta?"))
                                             {
                                                 customer.SmsConsent = true;
                                                 _customerService.UpdateCustomer(customer);
                                             }
                                         }
                                     });
        }

        public virtual void OnPrintLabel()
        {
            if (!PersonalDataAccess.IsAuthorized(SelectedItem.Id))
            {
                MessageBox.ShowMessage(Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
                return;
            }

            // The third argument routes the label to the printer named in current settings.
            ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować etykietę klienta?",
                                     (viewer) =>
                                     {
                                         viewer.AddPlainCodes(new CustomerCodes().GetItemCodes(SelectedItem), null).
                                                Generate("Klienci - etykieta");
                                     }, _getSettings().EditorLabelPrinter5);
        }

        #endregion

        #region Export
        public void OnExport()
        {
            DoExport("Klienci");
        }

        private void OnExportXml()
        {
            // The criteria are built once and reused by the address check and by the export loader
            // below.
            IList<ICriterion> criterions = Filter.BuildCriterions();

            // Any SimpleExpression on the Address property blocks the XML export with a message
            // before a file is chosen.
            if (criterions.OfType<SimpleExpression>().Any(x => x.PropertyName == "Address"))
            {
                MessageBox.ShowMessage("Opcja importu danych XML z użyciem filtru 'Adres' jest niedostępna.", false);
                return;
            }

            DoExport("Klienci", ".xml", (file, xslt) =>
            {
                // A separate loader for full Customer entities, filtered with the same criteria,
                // is used here; it is independent of the list's CustomerView loader.
                IDataViewLoader customerLoader = _customerService.GetDataLoader(typeof(Customer));
                customerLoader.SetFilter(criterions);
                var customers = customerLoader.GetDataItems<Customer>();

                // The root type List<Customer> matches what OnImportXml deserializes, so a file
                // written here has the import format.
                XmlSerializer serializer = new XmlSerializer(typeof(List<Customer>));


                using (StreamWriter sw = new StreamWriter(file))
                {
                    serializer.Serialize(sw, customers);
                }
            });
        }

        private void OnExportItemXml()
        {
            if (!PersonalDataAccess.IsAuthorized(SelectedItem.Id))
            {
                MessageBox.ShowMessage(Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
                return;
            }

            DoExport("Klienci - dane klienta", ".xml", (file, xslt) =>
            {
                Customer customer = _customerService.GetCustomer(SelectedItem.Id);
                customer.Giodo = null; // wycinamy zgodę na przetwarzanie danych, jest oddzielny rekord w bazie
                // The root is a single Customer, not List<Customer>, so this file does not match
                // the shape OnImportXml casts to.
                XmlSerializer serializer = new XmlSerializer(typeof(Customer));


                using (StreamWriter sw = new StreamWriter(file))
                {
                    serializer.Serialize(sw, customer);
                }
            });
        }
        #endregion

        #region Import Xml

        /// <summary>
        /// Imports a List&lt;Customer&gt; XML file chosen by the user and reloads the list
        /// afterwards.
        /// </summary>
        private void OnImportXml()
        {                   
            try
            {
                var ofd = new OpenFileDialog
                {   
                    InitialDirectory = Folders.ExportsPath,                               
                    DefaultExt = ".xml",
                    Filter = "Pliki importu klientów (*.xml)|*.xml"
                };

                // ShowDialog returns a nullable bool, so cancelling or closing the dialog skips
                // the import.
                if (ofd.ShowDialog() == true)
                {
                    // Confirmation is asked only when customers already exist; with an empty
                    // customer table the import proceeds without a prompt.
                    if (_customerService.GetDataLoader(typeof(Customer)).GetDataCount() > 0 && !MessageBox.ShowQuestion(Resources.CUSTOMERS_IMPORT_XML_CONFIRMATION, true, true))
                    {
                        return;
                    }

                    // The wait cursor covers only reading, deserializing and the service import,
                    // and it is restored when the using block exits.
                    using (new OverrideCursor(Cursors.Wait))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(List<Customer>));
                        
                        using (FileStream myFileStream = new FileStream(ofd.FileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            // The file must contain a List<Customer> root; any other root makes
                            // Deserialize throw, and that exception is caught below.
                            IList<Customer> customers = (IList<Customer>)serializer.Deserialize(myFileStream);                          

                            _customerService.ImportData(customers);
                        }
                    }

                    // The list reloads only after the import has finished without an exception.
                    RefreshItems();
                }
            }
            catch (Exception ex)
            {
                // Any exception from the dialog, the count query, reading the file, deserializing
                // or the service import ends up here, and the list is not reloaded.
                MessageBox.ShowError(Resources.CUSTOMERS_IMPORT_XML_ERROR, ex);
            }
        }
        #endregion
        #endregion
        #endregion


        public bool IsActive(ICustomerDetailsViewModel page)
        {
            // Compares by reference with the current page, so a page is active only when it is
            // that exact instance.
            return CurrentPage == page;
        }

        /// <summary>
        /// Order matters: resetting first clears the other criteria, setting Pesel afterwards keeps
        /// it, and applying last reloads with only that criterion added.
        /// </summary>
        public void FilterByPesel(string pesel)
        {
            OnResetFilter();
            
            Filter.Pesel = pesel;
            
            OnApplyFilter();
        }
    }
}
