/*
 * Loads contract-count statistics for the report type chosen in the filter, and shows them as a
 * chart and as a table with a total row. RefreshItems copies the contract type and report type
 * from the filter. It then calls one of three statistics-service queries. Chart keeps the raw
 * counts, while Items holds the same entries plus one summing entry. Printing uses Items together
 * with the filter's criterion description and Title.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Gui.Properties;

namespace Ellenia.Pawnshop.Gui.Model {
    /// <summary>
    /// The statistics service is resolved in the constructor, so it is ready before any refresh
    /// runs.
    /// </summary>
    public class ContractQuantityViewModel : FilteredViewModel<StatisticsFilterModel> {

        #region Private fields

        private readonly IStatisticsService _statisticsService;
        private ContractType _contractType;
        private int _reportType;
        private string _title;
        private IDictionary<string, int> _chart;
        private IDictionary<string, int> _items;

        #endregion

        #region Constructor

        public ContractQuantityViewModel() {
            _statisticsService = ServiceLocator.GetService<IStatisticsService>();
        }

        #endregion

        #region Override methods

        protected override void OnInitialize() {
            base.OnInitialize();
        }

        /// <summary>
        /// Registers a single print command on F5, enabled through CanPrint.
        /// </summary>
        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder) {
            return mcBuilder
                .AddNewCommand(new DelegateCommand(OnPrint, CanPrint), Resources.CMD_STATISTICTS_PRINT, Resources.CMD_STATISTICTS_PRINT_TOOLTIP, "605", "print.png", Key.F5)
                .ToList();
        }

        /// <summary>
        /// Only report types 0, 1 and 2 are handled; any other value leaves Chart, Items and Title
        /// as the previous refresh left them.
        /// </summary>
        protected override void RefreshItems(IList<ICriterion> filters) {
            ContractType = Filter.ContractType;
            ReportType = Filter.ReportType;

            switch (ReportType) {
                case 0:
                    Chart = _statisticsService.GetContractCountPerStates(ContractType, filters);
                    // Adds a total entry to the chart data: for Chart {A:3, B:5}, Items becomes
                    // {A:3, B:5, total:8}. An empty Chart gives Items with only a total of 0.
                    // ToDictionary throws ArgumentException if Chart already has a key equal to
                    // the total label.
                    Items = Chart.Concat(Enumerable.Repeat(new KeyValuePair<string, int>("Ł Ą C Z N I E:", Chart.Sum(x => x.Value)), 1)).ToDictionary(x => x.Key, y => y.Value);
                    Title = "Ilość udzielonych umów w rozbiciu według statusu umowy";
                    break;
                case 1:
                    Chart = _statisticsService.GetContractCountPerDayOfWeek(ContractType, filters);
                    Items = Chart.Concat(Enumerable.Repeat(new KeyValuePair<string, int>("Ł Ą C Z N I E:", Chart.Sum(x => x.Value)), 1)).ToDictionary(x => x.Key, y => y.Value);
                    Title = "Ilość udzielonych umów w rozbiciu na dni tygodnia";
                    break;
                case 2:
                    Chart = _statisticsService.GetContractCountPerHours(ContractType, filters);
                    Items = Chart.Concat(Enumerable.Repeat(new KeyValuePair<string, int>("Ł Ą C Z N I E:", Chart.Sum(x => x.Value)), 1)).ToDictionary(x => x.Key, y => y.Value);
                    Title = "Ilość udzielonych umów w rozbiciu na godziny zawarcia umowy";
                    break;
            }
        }

        #endregion

        #region Properties

        public ContractType ContractType {
            get { return _contractType; }
            set { SetProperty(ref _contractType, value, () => ContractType); }
        }

        public int ReportType {
            get { return _reportType; }
            set { SetProperty(ref _reportType, value, () => ReportType); }
        }

        public string Title {
            get { return _title; }
            set { SetProperty(ref _title, value, () => Title); }
        }

        public IDictionary<string, int> Chart {
            get { return _chart; }
            set { SetProperty(ref _chart, value, () => Chart); }
        }

        public IDictionary<string, int> Items {
            get { return _items; }
            set { SetProperty(ref _items, value, () => Items); }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// After any handled refresh, Items holds at least the total row, so printing stays enabled
        /// even when the chart has no entries.
        /// </summary>
        private bool CanPrint() {
            return Items != null && Items.Count > 0;
        }

        /// <summary>
        /// The print callback runs only if the user confirms the question. The table is built from
        /// the Items pairs, total row included, under the current Title.
        /// </summary>
        private void OnPrint() {
            ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować statystykę ilościową umów?", viewer => {
                viewer.AddTableCodes(new StatisticsPerStatusCodes().GetTableCodes(Items.ToList(), false), Filter.CriterionDescription, Title).Generate("Statystyki - ilość pożyczek");
            });
        }

        #endregion

    }
}
