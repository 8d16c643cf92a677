/*
 * Drives a filtered, virtualized list of sold goods from the store history, with a set of commands
 * that act on the selected row. OnInitialize resolves the services, and BuildItems creates a data
 * loader whose current filter also feeds a summary delegate. Each command pairs an action with a
 * predicate over SelectedItem. Actions that change data call RefreshItems afterwards, but only
 * when the user confirmed or a dialog returned true.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using Ellenia.Pawnshop.Gui.Model;
using Ellenia.Pawnshop.Gui.Helpers;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Gui.Collections;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Pawnshop.Gui.Model.Store;
using System.Windows.Input;
using Ellenia.Pawnshop.Gui.Model.Events;

namespace Ellenia.Pawnshop.Gui.Model {
    /// <summary>
    /// Model dla widoku/kontrolki wyświetlającej listę sprzedanych towarów
    /// </summary>    
    public class StoreHistoryViewModel : FilteredListViewModel<StoreHistoryFilterModel, StoreHistoryView> {
        private IStoreService _storeService;
        /// <summary>
        /// Despite its name, this holds the events service; it is used only to delete the removal
        /// of a thing.
        /// </summary>
        private IEventsService _contractService;

        /// <summary>
        /// Set in BuildItems and kept so the summary delegate reads the filter applied to the
        /// loader when the summary is requested, not when the list was built.
        /// </summary>
        private IDataViewLoader _storeLoader;

        /// <summary>
        /// Metoda wykonywana po zainicjowaniu modelu
        /// </summary>        
        protected override void OnInitialize() {
            // Resolved before base.OnInitialize so both services are already set when base
            // initialization runs.
            _storeService = ServiceLocator.GetService<IStoreService>();
            _contractService = ServiceLocator.GetService<IEventsService>();
            base.OnInitialize();
        }

        /// <summary>
        /// Budowanie komend widdoku/kontrolki
        /// </summary>        
        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder) {
            // Printing the contract document reuses CanShowContract because it also needs a
            // non-zero contract id. Printing the whole list and exporting depend only on the list
            // holding items.
            return mcBuilder
                .AddNewCommand(new DelegateCommand(OnShowContract, CanShowContract),
                    Resources.CMD_CONTRACTS_SHOW, Resources.CMD_CONTRACTS_SHOW_TOOLTIP, null, 
                    @"show.png", Key.F4)
                .AddNewCommand(new DelegateCommand(OnPrintInvoice, CanPrintInvoice),
                    Resources.CMD_INVOICE_SHOW, Resources.CMD_INVOICE_SHOW_TOOLTIP, "342", 
                    @"show.png", Key.F6)
                .AddNewCommand(new DelegateCommand(OnCorrectInvoice, CanCorrectInvoice),
                    Resources.CMD_INVOICE_CORRECT, Resources.CMD_INVOICE_CORRECT_TOOLTIP, "340", 
                    @"correct.png", Key.None)
                .AddNewCommand(new DelegateCommand(OnInvoiceToReceipt, CanInvoiceToReceipt),
                    Resources.CMD_INVOICE_TO_RECEIPT, Resources.CMD_INVOICE_TO_RECEIPT_TOOLTIP, "331",
                    @"correct.png", Key.None)
                .AddNewCommand(new DelegateCommand(OnDeleteRemoveThing, CanDeleteRemoveThing),
                    Resources.CMD_THING_REMOVE_DELETE, Resources.CMD_THING_REMOVE_DELETE_TOOLTIP, "236",
                    @"delete.png", Key.Delete)
                .AddNewCommand(new DelegateCommand(OnThingDetails, CanThingDetails),
                    Resources.CMD_STORE_CHANGE_DESCRIPTION, Resources.CMD_STORE_CHANGE_DESCRIPTION_TOOLTIP, "225",
                            @"edit.png", Key.F3)
                .AddNewCommand(new DelegateCommand(OnPrintDocument, CanShowContract),
                    Resources.CMD_CONTRACTS_PRINT3, Resources.CMD_CONTRACTS_PRINT3_TOOLTIP, "94",
                    @"print.png", Key.None)
                .AddNewCommand(new DelegateCommand(OnPrintStoreHistory, base.ContainsItems),
                    Resources.CMD_STORE_PRINT, Resources.CMD_STORE_PRINT_TOOLTIP, "251",
                    @"print.png", Key.F5)
                .AddNewCommand(new DelegateCommand(OnExport, base.ContainsItems),
                    Resources.CMD_STORE_EXPORT, Resources.CMD_STORE_EXPORT_TOOLTIP, "252",
                    @"export.png", Key.F8)
                .ToList();
        }

        /// <summary>
        /// Budawanie elementów kontrolki
        /// </summary>        
        protected override IList<StoreHistoryView> BuildItems() {
            // Each call creates a new loader and replaces the field, so the summary delegate
            // always follows the latest one.
            _storeLoader = _storeService.GetDataLoader(typeof(StoreHistoryView));

            // Id comes after SaleDate so that rows sharing a sale date keep a fixed order.
            _storeLoader.SetSort(new List<Order>() { 
                Order.Asc("SaleDate"),
                Order.Asc("Id")
            });

            return new VirtualizingCollection<StoreHistoryView>(_storeLoader, 
                new VirtualizingCollection<StoreHistoryView>.Summary(
                    () => {
                        // The filter is read at call time, so the summary matches the filtered
                        // list.
                        IList<ICriterion> criteria = _storeLoader.GetFilter();
                        return _storeService.GetStoreHistorySummary(criteria);
                    }), 100);
        }

        private bool CanShowContract() {
            // A contract id of 0 marks a row with no contract.
            return SelectedItem != null && SelectedItem.IdContract != 0;
        }

        /// <summary>
        /// Pokazanie umowy
        /// </summary>        
        private void OnShowContract() {
            ContractViewer reportViewer = new ContractViewer();
            reportViewer.ShowContract(SelectedItem.IdContract);
        }

        public void OnPrintStoreHistory() {
            // Generation runs only after the user confirms. The table is built from Items and
            // headed with the description of the current filter.
            ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować listę sprzedanych towarów?", delegate(ReportViewer viewer) {
                Codes<StoreHistoryView> codes = new StoreHistoryCodes(Global.ThingMarks, Global.ThingParameters);
                viewer.AddTableCodes(codes.GetTableCodes(Items, true), Filter.CriterionDescription).Generate("Magazyn - historia sprzedanych towarów");
            });
        }

        private bool CanPrintInvoice() {
            return SelectedItem != null && SelectedItem.IdThing != 0;
        }

        public void OnPrintInvoice() {
            int invoiceType;            
            // Worked example: with IdInvoice = 5, IdReceipt = null and Id = 12, the type is 1 and
            // ShowDocument(12, 1) is called. With no IdInvoice and IdReceipt = 7, the call is
            // ShowDocument(7, 2).
            invoiceType = SelectedItem.IdInvoice.HasValue ? 1 : 2;
            int idInvoice = SelectedItem.IdReceipt ?? SelectedItem.Id;
            ContractViewer reportViewer = new ContractViewer();
            reportViewer.ShowDocument(idInvoice, invoiceType);
        }

        private void OnPrintDocument() {
            ContractViewer reportViewer = new ContractViewer();
            // Always uses document type 1 with the contract id, which CanShowContract requires to
            // be non-zero.
            reportViewer.ShowDocument(SelectedItem.IdContract, 1);
        }

        private bool CanCorrectInvoice() {
            // Enabled only for a row that has a thing and an invoice, and only when that invoice
            // is not itself a correction.
            if (SelectedItem != null && SelectedItem.IdThing != 0) {
                if (SelectedItem.IdInvoice != null) {
                    return !SelectedItem.IsCorrection;
                }
            }
            return false;
        }

        private void OnCorrectInvoice() {
            CorrectInvoiceViewModel correct = new CorrectInvoiceViewModel();
            // IdInvoice.Value relies on CanCorrectInvoice having required a non-null IdInvoice.
            if (correct.Show(SelectedItem.IdInvoice.Value))
                RefreshItems();
        }

        private bool CanInvoiceToReceipt() {
            // Unlike CanCorrectInvoice, this does not require a non-zero IdThing.
            if (SelectedItem != null) {
                if (SelectedItem.IdInvoice != null) {
                    return !SelectedItem.IsCorrection;
                }
            }
            return false;
        }

        private void OnInvoiceToReceipt() {
            // When a related invoice number already exists, the user is offered its deletion.
            // Otherwise a dialog opens to create the invoice for the receipt.
            if (SelectedItem.RelatedInvoiceNo != null) {
                if (!MessageBox.ShowQuestion(
                    string.Format("Dla tej pozycji istnieje już faktura do paragonu o numerze: {0}\n" +
                        "Czy chesz usunąć tę fakturę?", SelectedItem.RelatedInvoiceNo), true, true))
                    return;
                // The operator's name is taken by casting the current identity to GenericIdentity.
                _storeService.DeleteInvoiceToReceipt(SelectedItem.IdInvoice.Value, ((GenericIdentity)PrincipalHelper.Identity).Name);
                RefreshItems();
            } else {
                InvoiceToReceiptViewModel viewModel = new InvoiceToReceiptViewModel();
                if (viewModel.Show(SelectedItem.IdInvoice.Value))
                    RefreshItems();
            }
            
        }

        /// <summary>
        /// Wykonanie eksportu listy
        /// </summary>        
        public void OnExport() {
            base.DoExport("Magazyn - historia sprzedanych towarów");
        }

        private void OnDeleteRemoveThing() {
            if (!MessageBox.ShowQuestion("Czy na pewno chcesz usunąć wydanie towaru?"))
                return;
            // Passes both the row Id and its IdThing, and runs only after the user confirms.
            _contractService.DeleteRemovingThing(SelectedItem.Id, SelectedItem.IdThing, ((GenericIdentity)PrincipalHelper.Identity).Name);
            RefreshItems();
        }

        private bool CanDeleteRemoveThing() {
            if (SelectedItem != null && SelectedItem.IdThing != 0) {
                // Requires a receipt id as well as a thing.
                return SelectedItem.IdReceipt != null;
            }
            return false;
        }

        private bool CanThingDetails() {
            // Same condition as CanShowContract: a null row counts as contract id 0.
            return (SelectedItem?.IdContract ?? 0) != 0;
        }

        private void OnThingDetails() {
            ThingDetailsModel dialogModel = new ThingDetailsModel(false);
            if (dialogModel.Show(SelectedItem)) {
                RefreshItems();
            }
        }

        public bool ShowLoyaltyCard {
            // True only when the configured sales discount for loyalty cards is greater than zero.
            get { return Global.Settings.SalesDiscountForLoyaltyCard > 0; }
        }
    }
}
