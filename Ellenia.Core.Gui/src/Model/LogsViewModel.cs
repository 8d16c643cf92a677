/*
 * Shows the events log through LogsFilterModel as a lazily paged list of 100 rows. Clear, print
 * and export are enabled only while the list contains items. Printing turns rows into table codes
 * with EventLogCodes and adds the filter description. The summary printout instead queries the
 * service with criteria rebuilt from the filter.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Properties;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;

namespace Ellenia.Core.Gui.Model
{
    public class LogsViewModel : FilteredListViewModel<LogsFilterModel, EventsLog>
    {
        private readonly ICoreConfigurationService _coreConfigurationService;
        /// <summary>
        /// Replaced on every BuildItems call, so it always belongs to the latest list.
        /// </summary>
        private IDataViewLoader _eventsLoader;

        public LogsViewModel()
        {
            _coreConfigurationService = ServiceLocator.GetService<ICoreConfigurationService>();
        }

        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            return mcBuilder
                .AddNewCommand(new DelegateCommand(OnClear, ContainsItems), Resources.CMD_EVENTS_LOG_CLEAR, Resources.CMD_EVENTS_LOG_CLEAR_TOOLTIP, "601", "delete.png", Key.Delete)
                .AddNewCommand(new DelegateCommand(OnPrint, ContainsItems), Resources.CMD_EVENTS_LOG_PRINT, Resources.CMD_EVENTS_LOG_PRINT_TOOLTIP, null, "print.png", Key.F5)
                .AddNewCommand(new DelegateCommand(OnExport, ContainsItems), Resources.CMD_EVENTS_LOG_EXPORT, Resources.CMD_EVENTS_LOG_EXPORT_TOOLTIP, null, "export.png", Key.F8)
                .ToList();
        }

        protected override IList<EventsLog> BuildItems()
        {
            _eventsLoader = _coreConfigurationService.GetDataLoader(typeof(EventsLog));
            return new VirtualizingCollection<EventsLog>(_eventsLoader, 100);
        }

        public void OnPrint()
        {
            ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować listę wykonanych operacji?", viewer =>
                {
                    // Prints the rows currently held in Items, headed by the filter's description.
                    viewer.AddTableCodes(new EventLogCodes().GetTableCodes(Items, true), Filter.CriterionDescription)
                    .Generate("Statystyki - historia wykonanych operacji");
                });
        }

        public void OnPrintSummary()
        {
            ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować podsumowanie wykonanych operacji?", viewer =>
                {
                    // The summary is computed by the service from the current filter criteria, not
                    // from Items.
                    var events = _coreConfigurationService.GetLogsSummary(Filter.BuildCriterions());
                    viewer.AddTableCodes(new EventLogCodes().GetTableCodes(events, true), Filter.CriterionDescription)
                        .Generate("Statystyki - podsumowanie wykonanych operacji");
                });
        }

        public void OnExport()
        {
            DoExport("Statystyki - historia wykonanych operacji");
        }

        private void OnClear()
        {
            // ClearEventLog takes no criteria, so the whole history is removed regardless of the
            // active filter, as the warning says.
            if (MessageBox.ShowQuestion("Usuwasz wszystkie dane historii operacji. Dane te zostaną bezpowrotnie utracone.\n\nCzy na pewno chcesz kontynuować?", true))
            {
                _coreConfigurationService.ClearEventLog();
                RefreshItems();
            }
        }
    }
}
