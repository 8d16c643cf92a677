/*
 * Shows the precious-metal scrap stock grouped by category and trial, with commands to sell, add,
 * remove, set prices, print lists and labels, and export. It owns a PreciousMetalsItemsViewModel
 * created in the constructor. Each selection change pushes the selected category and trial into
 * that child, and the child calls Refresh after a deletion. RefreshItems asks the store service
 * for the view, using an optional as-of date, the filter criteria and the current sort orders,
 * which OnSort replaces. Dialog-based commands reload the list only when their dialog's Show
 * returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Store;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Gui.Helpers;
using Ellenia.Pawnshop.Gui.Model.Store;

namespace Ellenia.Pawnshop.Gui.Model {
    public class PreciousMetalsViewModel : FilteredListViewModel<PreciousMetalsFilterModel, PreciousMetalsView> {

        #region Private fields

        /// <summary>
        /// Assigned in OnInitialize rather than the constructor, so it is null until initialization
        /// and must be set before any RefreshItems.
        /// </summary>
        private IStoreService _storeService;
        /// <summary>
        /// The default order is Category, then Trial, both ascending; it is kept until OnSort
        /// replaces it.
        /// </summary>
        private IList<Order> _orders = new[] { Order.Asc("Category"), Order.Asc("Trial") };

        #endregion

        #region Constructor

        public PreciousMetalsViewModel() {
            // The child receives this instance, and its constructor initializes it at once, before
            // this view's own OnInitialize.
            PreciousMetalsItemsViewModel = new PreciousMetalsItemsViewModel(this);
        }

        #endregion

        #region Override methods

        protected override void OnInitialize() {
            _storeService = ServiceLocator.GetService<IStoreService>();

            base.OnInitialize();
        }

        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder) {
            return mcBuilder
                .AddNewCommand(new DelegateCommand(OnSellThing, CanSellOrRemoveThing), Resources.CMD_PRECIOUS_METALS_SELL, Resources.CMD_PRECIOUS_METALS_SELL_TOOLTIP, "331", "sell.png", Key.Return)
                .AddNewCommand(new DelegateCommand(OnAddThing, () => true), Resources.CMD_PRECIOUS_METALS_ADD, Resources.CMD_PRECIOUS_METALS_ADD_TOOLTIP, "212", "store_in.png", Key.Insert)
                .AddNewCommand(new DelegateCommand(OnRemoveThing, CanSellOrRemoveThing), Resources.CMD_PRECIOUS_METALS_REMOVE, Resources.CMD_PRECIOUS_METALS_REMOVE_TOOLTIP, "213", "store_out.png")
                .AddNewCommand(new DelegateCommand(OnSetPrice, CanSetPrice), Resources.CMD_PRECIOUS_METALS_SET_PRICE, Resources.CMD_PRECIOUS_METALS_SET_PRICE_TOOLTIP, "211", "set_price.png")
                .AddNewGroup(Resources.CMD_PRECIOUS_METALS_PRINT, Resources.CMD_PRECIOUS_METALS_PRINT_TOOLTIP, "215;217", "print.png", new[] { 
                    new ModuleCommand(new DelegateCommand(() => OnPrint(1), ContainsItems), Resources.CMD_PRECIOUS_METALS_PRINT_LIST1, "215", "print.png", Key.F4),
                    new ModuleCommand(new DelegateCommand(() => OnPrint(2), ContainsItems), Resources.CMD_PRECIOUS_METALS_PRINT_LIST2, "215", "print.png", Key.F5),
                    new ModuleCommand(new DelegateCommand(OnPrintLabel, CanPrintLabel), Resources.CMD_PRECIOUS_METALS_PRINT_LABEL, "217", "print.png", Key.F6)                    
                })
                .AddNewCommand(new DelegateCommand(OnExport, ContainsItems), Resources.CMD_PRECIOUS_METALS_EXPORT, Resources.CMD_PRECIOUS_METALS_EXPORT_TOOLTIP, "216", "export.png", Key.F7)
                .ToList();
        }

        protected override void RefreshItems() {

            // Only filter type 1 queries the stock as of Filter.Date; any other type passes null.
            var asOf = Filter.Type == 1 ? Filter.Date : (DateTime?)null;

            Items = _storeService.GetPreciousMetalsView(asOf, Filter.BuildCriterions(), _orders);

            RefreshCommandsState();

            // CountDesc is raised by hand because Items has just been replaced.
            OnPropertyChanged(() => CountDesc);
        }

        protected override void OnSort(string property, bool asc) {

            // A comma-separated property sorts by several columns in one direction, dropping blank
            // parts: "Category, Trial," with asc gives Order("Category", asc) and then
            // Order("Trial", asc).
            if (property.Contains(',')) {
                var orders = property.Split(',').Where(x => !String.IsNullOrWhiteSpace(x)).Select(x => new Order(x.Trim(), asc));
                _orders = orders.ToArray();
            }
            else {
                _orders = new[] { new Order(property, asc) };
            }

            RefreshItems();
        }

        protected override void OnSelectedItemChanged() {
            base.OnSelectedItemChanged();

            // With no selection the child receives category 0 and trial 0, and filters on those
            // values.
            PreciousMetalsItemsViewModel.SetItems(SelectedItem != null ? SelectedItem.Category : 0, SelectedItem?.Trial ?? 0);
        }

        #endregion

        #region Properties

        public PreciousMetalsItemsViewModel PreciousMetalsItemsViewModel { get; set; }

        #endregion

        #region Private methods

        /// <summary>
        /// When the BarCodeForThings setting is on, sell and remove stay enabled even with nothing
        /// selected. Otherwise the selected Id must be positive, and a null selection yields false
        /// because the lifted comparison null &gt; 0 is false.
        /// </summary>
        private bool CanSellOrRemoveThing() {
            if (Global.Settings.BarCodeForThings) {
                return true;
            } else {
                return SelectedItem?.Id > 0;
            }
        }

        private void OnSellThing() {

            // The missing-price block applies only when the setting is on and a row with a
            // positive Id is selected. With no such row, the invoice dialog opens without this
            // check.
            if (Global.Settings.SalesBlockWithoutPrice)
            {
                if (SelectedItem?.Id > 0)
                {
                    if (SelectedItem.Price == null)
                    {
                        MessageBox.ShowError("Nie można wykonać operacji! Wybrana rzecz nie ma ustalonej ceny.");
                        return;
                    }
                }
            }


            var model = new AddInvoiceViewModel(2);

            // A selected non-zero Id is handed to the dialog; otherwise the dialog opens without
            // one.
            if (SelectedItem != null && SelectedItem.Id != 0) {
                if (model.Show(SelectedItem.Id)) {
                    RefreshItems();
                }
            }
            else {
                if (model.Show()) {
                    RefreshItems();
                }
            }

        }

        private bool CanSetPrice() {
            return SelectedItem?.Id > 0;
        }

        private void OnSetPrice() {
            var model = new SetPriceViewModel();

            // The whole selected row is passed to the price dialog, and the list reloads only on a
            // true result.
            if (model.Show(SelectedItem)) {
                RefreshItems();
            }
        }

        private void OnPrint(int mode) {

            // Mode 1 prints the current stock; any other mode prints the inventory version, with
            // its own title and question.
            var report = mode == 1 ? "Magazyn - złom metali szlachetnych" : "Magazyn - złom metali szlachetnych - inwentaryzacja";
            var message = mode == 1 ? "Czy na pewno chcesz wydrukować stan magazynu złomu metali szlachetnych?" : "Czy na pewno chcesz wydrukować remanent magazynu złomu metali szlachetnych?";

            ReportViewer.DoPrintout(message, viewer => {
                viewer.AddTableCodes(new PreciousMetalsCodes().GetTableCodes(Items, false), Filter.CriterionDescription).Generate(report);
            });
        }

        private bool CanPrintLabel() {
            return SelectedItem?.Id > 0;
        }

        private void OnPrintLabel() {
            string template, eprinter;

            // The thing is fetched again from the store service by the selected Id before its
            // label is built.
            var item = _storeService.GetThing(SelectedItem.Id, false);

            // The first non-standard thing store is searched for the category matching the thing's
            // Category. That category supplies the label template and the printer name.
            var category = Global.ThingStores.FirstOrDefault(x => !x.IsStandard).Categories.FirstOrDefault(x => x.Id == item.Category);

            category.GetEditorLabelPrinter(out eprinter, out template);

            // No confirmation question is passed. The label is generated from the item's codes
            // with the category's template and sent to that category's printer.
            ReportViewer.DoPrintout(null, viewer => {
                viewer.AddPlainCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions).GetItemCodes(item)).Generate(template);
            }, eprinter);
        }

        private void OnExport() {
            DoExport("Magazyn - złom metali szlachetnych");
        }

        public void OnAddThing() {
            var model = new AddThingViewModel(2);

            if (model.Show()) {
                RefreshItems();
            }
        }

        /// <summary>
        /// Unlike selling, any non-null selection passes its Id to the dialog, even an Id of 0.
        /// </summary>
        public void OnRemoveThing() {
            var model = new RemoveThingViewModel(2);

            if (SelectedItem != null) {
                if (model.Show(SelectedItem.Id)) {
                    RefreshItems();
                }
            }
            else {
                if (model.Show()) {
                    RefreshItems();
                }
            }

        }

        #endregion

        #region Public methods

        /// <summary>
        /// Public entry point the child list calls after deleting an entry.
        /// </summary>
        public void Refresh() {
            RefreshItems();
        }

        #endregion

    }
}
