/*
 * Shows loan counts per state for the current statistics filter. RefreshItems asks the statistics
 * service for the counts, keeps them as Chart, and builds Items from the same counts plus a total
 * row. The print command, bound to F5, stays disabled until Items is filled, and it prints Items
 * with the filter description.
 */
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Gui.Model.Base;

using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using System.Windows.Input;
using Ellenia.Pawnshop.Gui.Reports;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class LoansPerStateViewModel : FilteredViewModel<StatisticsFilterModel>
    {
        private readonly IStatisticsService _statisticsService;
        private IDictionary<string, int> _chart;

        private IDictionary<string, int> _items;

        public LoansPerStateViewModel()
        {
            _statisticsService = ServiceLocator.GetService<IStatisticsService>();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

        }

        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            return
               mcBuilder.AddNewCommand(new DelegateCommand(OnPrint, CanPrint),
                   Resources.CMD_STATISTICTS_PRINT, Resources.CMD_STATISTICTS_PRINT_TOOLTIP, "605", "print.png",
                   Key.F5).ToList();
        }

        protected override void RefreshItems(IList<ICriterion> filters)
        {

            Chart = _statisticsService.GetLoansCountPerStates(filters);
            // Items copies Chart and adds one entry whose value is the sum of all counts. For
            // example, {A:3, B:5} gives {A:3, B:5, total:8}. ToDictionary throws if Chart already
            // holds the total label as a key.
            Items = Chart.Concat(Enumerable.Repeat(new KeyValuePair<string, int>("Ł Ą C Z N I E:", Chart.Sum(x => x.Value)), 1)).ToDictionary(x => x.Key, y => y.Value);
        }

        public IDictionary<string, int> Chart
        {
            get { return _chart; }
            set { SetProperty(ref _chart, value, () => Chart); }
        }

        public IDictionary<string, int> Items
        {
            get { return _items; }
            set { SetProperty(ref _items, value, () => Items); }
        }

        private bool CanPrint()
        {
            // After any refresh, Items holds at least the total row, so this is false only before
            // the first refresh.
            return Items != null && Items.Count > 0;
        }
        private void OnPrint()
        {
            ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować statystykę ilościową umów?",
                viewer => viewer.AddTableCodes(new StatisticsPerStatusCodes().GetTableCodes(Items.ToList(), false), Filter.CriterionDescription)
                    .Generate("Statystyki - ilość pożyczek"));
        }

    }
}
