/*
 * Shows a filtered, virtualized list of cash events, with commands to add or remove cash, edit the
 * balance, open a row's contract or document, delete a row, print and export. BuildItems asks the
 * events service for a data loader and wraps it in a VirtualizingCollection; the loader is also
 * kept so the printout reads the same data. RefreshItems, after the base refresh, exposes the last
 * row as the only SummaryItems entry and recounts event kinds into EventCounters, which the
 * printout reuses. Cash updates, balance edits and deletes all refresh the list, and cash updates
 * and deletes also refresh the main window's balance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.Helpers;
using Ellenia.Pawnshop.Gui.Model.Settlement;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Services.Model;
using System.Linq;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Reports;
using Ellenia.Core.Service.Model.Reports;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class EventsViewModel : FilteredListViewModel<EventsFilterModel, EventView>
    {
        /// <summary>
        /// Resolved once in the constructor and used for loaders, deletions and balance lookups.
        /// </summary>
        private readonly IEventsService _contractService;
        /// <summary>
        /// Replaced on every BuildItems call; pv reads all data items from it, so a printout
        /// follows the loader of the latest build.
        /// </summary>
        private IDataViewLoader _eventsLoader;
        private IList<EventView> _summaryItems;
        /// <summary>
        /// Recomputed on each initialized refresh and passed unchanged to the printout by pv.
        /// </summary>
        private EventViewCounters _eventCounters;

        public EventsViewModel()
        {
            _contractService = ServiceLocator.GetService<IEventsService>();
        }

        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            // Each cash command builds a fresh CashUpdateViewModel around a new Supplement or
            // Expense, so nothing carries over between dialogs. Show, delete and export have
            // CanExecute checks; Return shows details, F5 prints and F8 exports.
            return mcBuilder
                .AddNewCommand(new DelegateCommand(() => OnCashUpdate(new CashUpdateViewModel(new Supplement()))), Resources.CMD_EVENTS_ADD_CASH, Resources.CMD_EVENTS_ADD_CASH_TOOLTIP, null, "add.png")
                .AddNewCommand(new DelegateCommand(() => OnCashUpdate(new CashUpdateViewModel(new Expense()))), Resources.CMD_EVENTS_REMOVE_CASH, Resources.CMD_EVENTS_REMOVE_CASH_TOOLTIP, null, "delete.png")
                .AddNewCommand(new DelegateCommand(OnEditBalance), Resources.CMD_EVENTS_EDIT_BALANCE, Resources.CMD_EVENTS_EDIT_BALANCE_TOOLTIP, "volt", "cash_balance.png")
                .AddNewCommand(new DelegateCommand(OnShowContractDetails, CanShowContractDetails), Resources.CMD_EVENTS_SHOW, Resources.CMD_EVENTS_SHOW_TOOLTIP, null, "show.png", Key.Return)
                .AddNewCommand(new DelegateCommand(OnDelete, OnCanDelete), Resources.CMD_EVENTS_DELETE, Resources.CMD_EVENTS_DELETE_TOOLTIP, "volt", "delete.png")
                .AddNewCommand(new DelegateCommand(OnPrint), Resources.CMD_EVENTS_PRINT, Resources.CMD_EVENTS_PRINT_TOOLTIP, "print", "print.png", Key.F5)
                .AddNewCommand(new DelegateCommand(OnExport, ContainsItems), Resources.CMD_EVENTS_EXPORT, Resources.CMD_EVENTS_EXPORT_TOOLTIP, "excel", "export.png", Key.F8)
                .ToList();
        }

        protected override IList<EventView> BuildItems()
        {
            _eventsLoader = _contractService.GetEventsLoader();
            // The loader and a page size of 100 go to the collection, which fetches rows in pages
            // rather than all at once.
            return new VirtualizingCollection<EventView>(_eventsLoader, 100);
        }

        protected override void RefreshItems()
        {
            base.RefreshItems();
            // Summary and counters are computed only once initialized, while ReportType below is
            // copied from the filter on every refresh.
            if (Initialized)
            {
                // An empty list sets SummaryItems to null instead of an empty list.
                var view = Items.LastOrDefault();
                if (view != null)
                {
                    SummaryItems = new List<EventView>() { view };
                }
                else
                {
                    SummaryItems = null;
                }

                // Balance rows and undated rows are excluded; GroupBy with a constant key puts the
                // rest into one group so all counts come from one pass. A row counts once for each
                // of its kind columns that has a value. With no qualifying rows there is no group,
                // FirstOrDefault yields null and a zeroed EventViewCounters is used instead.
                EventCounters = Items.Where(x => !x.IsBalance && x.Date.HasValue).GroupBy(x => 1).Select(x => new EventViewCounters
                {
                    Loans = x.Count(y => y.Loans.HasValue),
                    Purchases = x.Count(y => y.Purchases.HasValue),
                    Expenses = x.Count(y => y.Expenses.HasValue),
                    Supplements = x.Count(y => y.Supplements.HasValue),
                    Payments = x.Count(y => y.Payments.HasValue),
                    Sales = x.Count(y => y.Sales.HasValue),
                    Refunds = x.Count(y => y.Refunds.HasValue),
                }).FirstOrDefault() ?? new EventViewCounters();                
            }

            // A value of 0 selects the daily wording and report title in OnPrint, pv and OnExport;
            // any other value selects the period version.
            ReportType = Filter.ReportType;            
        }

        public string CountDesc
        {
            get
            {
                // The last row is the summary row, so it is left out: 5 items give 4, and an empty
                // list gives 0 rather than -1.
                var count = Items != null ? Math.Max(0, Items.Count - 1) : 0;
                return string.Format("Razem pozycji: {0}", count);
            }
        }

        public IList<EventView> SummaryItems 
        {
            get { return _summaryItems; }
            set { SetProperty(ref _summaryItems, value, () => SummaryItems); }
        }

        public EventViewCounters EventCounters
        {
            get { return _eventCounters; }
            set { SetProperty(ref _eventCounters, value, () => EventCounters); }
        }

        public int ReportType { get; set; }

        public void OnEditBalance()
        {
            // The list is refreshed only when the dialog reports success.
            if (new BalanceUpdateViewModel().Show())
            {
                RefreshItems();
            }
        }

        /// <summary>A supplement (cash in) or an expense (cash out) of the point's cash.</summary>
        private void OnCashUpdate(CashUpdateViewModel model)
        {
            if (model.Show())
            {
                RefreshItems();
                MainWindowModel.Current.RefreshBalance();
            }
        }

        public bool OnCanDelete()
        {
            // Rows with Id 0 can be neither deleted nor shown.
            return SelectedItem != null && SelectedItem.Id != 0;
        }

        public void OnDelete()
        {
            try 
            {
                // Sales rows are refused first, then supplement or expense rows, both only when
                // the row is not a balance row; a row tied to a contract is refused whatever its
                // kind. Each refusal shows a message and returns before any confirmation.
                if (!SelectedItem.IsBalance)
                {
                    if (SelectedItem.Sales.HasValue)
                    {
                        MessageBox.ShowMessage("Operacje związane z sprzedażą towarów można usunąć wyłącznie w rejestrze sprzedaży.", false);
                        return;
                    }
                }

                if (!SelectedItem.IsBalance)
                {
                    if (SelectedItem.Supplements.HasValue || SelectedItem.Expenses.HasValue)
                    {
                        MessageBox.ShowMessage("Operacje związane z wydatkiem lub uzupełnieniem konta można usunąć z rejestru wydatków i uzupełnień.", false);
                        return;
                    }
                }

                if (SelectedItem.IdContract.HasValue)
                {
                    MessageBox.ShowMessage("Operacje związane z umową można usunąć wyłącznie poprzez usunięcie umowy lub usunięcie operacji w umowie.", false);
                    return;
                }

                // When DocumentNo is null, the prompt uses balance-update wording instead of
                // naming a document.
                var message = (SelectedItem.DocumentNo != null ? "Usuwasz dokument: " + SelectedItem.DocumentNo + ". " : "Usuwasz operację aktualizacji salda. ") + "\n\n" +
                    "Usunięcie wybranej pozycji wpłynie na bieżące saldo stanu kasy. \n\n" +
                    "Czy na pewno chcesz kontynuować ?";

                if (MessageBox.ShowQuestion(message)) 
                {
                    // The deletion is recorded under the current identity's name; any exception
                    // from here or the checks above is shown as an error instead of propagating.
                    _contractService.DeleteEvent(SelectedItem.Id, PrincipalHelper.Identity.Name);
                    RefreshItems();

                    MainWindowModel.Current.RefreshBalance();
                }

            }
            catch (Exception ex)
            {
                MessageBox.ShowError("Błąd podczas usuwania pozycji", ex);
            }
        }

        public void OnPrint()
        {
            var desc = ReportType == 0 ? "dobowy raport kasowy" : "okresowy raport kasowy";
            ReportViewer.DoPrintout(
                string.Format("Czy na pewno chcesz wydrukować {0}?", desc),
                pv, null);
        }

        private void pv(ReportViewer viewer)
        {
            var items = _eventsLoader.GetDataItems<EventView>();

            var firstItem = items.LastOrDefault();
            if (firstItem == null || !firstItem.NextBalance.HasValue)
            {
                var date = (ReportType == 0 ? Filter.Date : Filter.FromDate) ?? Filter.Date;
                firstItem = new EventView()
                {
                    NextBalance = _contractService.GetBalance(date ?? DateTime.Today, Global.Pawnshop.Id)
                };
            }

            // Sections are added in order: header codes from that row, table codes of all rows
            // with the filter description, then the counters from the last refresh.
            viewer
                .AddPlainCodes(new EventViewCodes(true).GetItemCodes(firstItem))
                .AddTableCodes(new EventViewCodes(false).GetTableCodes(items), Filter.CriterionDescription)
                .AddPlainCodes(new EventViewCountersCodes().GetItemCodes(EventCounters))
                .Generate(ReportType == 0 ? "Kasa - raport dzienny" : "Kasa - stan kasy");
        }

        public void OnExport()
        {
            DoExport(ReportType == 0 ? "Kasa - raport dzienny" : "Kasa - stan kasy");
        }

        public void OnShowContractDetails()
        {
            // A null or zero contract id falls back to the document view of the event itself.
            if (SelectedItem.IdContract != null && SelectedItem.IdContract != 0)
            {
                new ContractViewer().ShowContract(SelectedItem.IdContract.Value);
            }
            else
            {
                OnShowDocument();    
            }
        }

        public bool CanShowContractDetails()
        {
            return IsSelectedItem() && SelectedItem.Id != 0;
        }

        public void OnShowDocument()
        {
            // The event Id is passed with the Loan contract type as an int, whatever the kind of
            // row.
            new ContractViewer().ShowDocument(SelectedItem.Id, (int)Services.Model.Contracts.ContractType.Loan);
        }
    }
}
