using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.Helpers;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Gui.Reports;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Reports;

namespace Ellenia.Pawnshop.Gui.Model
{
    /// <summary>
    /// The operations of one chosen day (module "Operacje dnia"): the cash events of the point on
    /// that day, read through IEventsService.GetEventsLoader, whose last row is the day's summary
    /// with the balance; printed as the daily cash report.
    /// </summary>
    public class DailyEventsViewModel : FilteredListViewModel<EventsFilterModel, EventView>
    {
        private readonly IEventsService _eventsService;
        private IDataViewLoader _eventsLoader;

        public DailyEventsViewModel()
        {
            _eventsService = ServiceLocator.GetService<IEventsService>();
            // The day report only: the filter shows one day.
            Filter.ReportType = 0;
        }

        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            return mcBuilder
                .AddNewCommand(new DelegateCommand(OnShow, CanShow), Resources.CMD_EVENTS_SHOW, Resources.CMD_EVENTS_SHOW_TOOLTIP, null, "show.png", Key.Return)
                .AddNewCommand(new DelegateCommand(OnPrint, ContainsItems), Resources.CMD_EVENTS_DAILY_PRINT, Resources.CMD_EVENTS_DAILY_PRINT_TOOLTIP, null, "print.png", Key.F5)
                .AddNewCommand(new DelegateCommand(OnExport, ContainsItems), Resources.CMD_EVENTS_DAILY_EXPORT, Resources.CMD_EVENTS_DAILY_EXPORT_TOOLTIP, null, "export.png", Key.F8)
                .ToList();
        }

        protected override IList<EventView> BuildItems()
        {
            _eventsLoader = _eventsService.GetEventsLoader();
            return new VirtualizingCollection<EventView>(_eventsLoader, 100);
        }

        /// <summary>The summary row (the last one) closes the day; it is no operation to open.</summary>
        private bool CanShow()
        {
            return SelectedItem != null && SelectedItem.Id != 0;
        }

        private void OnShow()
        {
            if (SelectedItem.IdContract.HasValue && SelectedItem.IdContract != 0)
                new ContractViewer().ShowContract(SelectedItem.IdContract.Value);
            else
                new ContractViewer().ShowDocument(SelectedItem.Id);
        }

        private void OnPrint()
        {
            ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować raport operacji dnia?", viewer =>
            {
                var items = _eventsLoader.GetDataItems<EventView>();
                var summary = items.LastOrDefault() ?? new EventView { NextBalance = _eventsService.GetBalance(Filter.Date ?? System.DateTime.Today, Global.IdCompany) };
                viewer.AddPlainCodes(new EventViewCodes(true).GetItemCodes(summary))
                    .AddTableCodes(new EventViewCodes(false).GetTableCodes(items), Filter.CriterionDescription)
                    .Generate(ReportNames.EVENTS_DAILY);
            });
        }

        private void OnExport()
        {
            DoExport(ReportNames.EVENTS_DAILY);
        }
    }
}
