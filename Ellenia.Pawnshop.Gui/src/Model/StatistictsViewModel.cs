/*
 * Builds a time-series statistics report. RefreshItems copies the contract type and report type
 * from the filter and picks one of four service queries: loans or purchases, per month or per day.
 * It then sets a matching title and derives a chart list from the rows. The print command uses
 * these copied values, so the printed heading reflects the last refresh even if the filter has
 * since been edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Reports;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Core.Gui.Model.Common;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class StatistictsViewModel : FilteredViewModel<StatisticsFilterModel>
    {
        /// <summary>
        /// Resolved once in the constructor and used by every refresh.
        /// </summary>
        private readonly IStatisticsService _statisticsService;
        
        public StatistictsViewModel()
        {
            _statisticsService = Ellenia.Core.Services.Model.ServiceLocator.GetService<IStatisticsService>();
        }

        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            return mcBuilder
               .AddNewCommand(
               new DelegateCommand(OnPrint, CanPrint),
               Resources.CMD_STATISTICTS_PRINT,
               Resources.CMD_STATISTICTS_PRINT_TOOLTIP, "605", "print.png", Key.F5)
               .ToList();
        }

        protected override void RefreshItems(IList<ICriterion> filters)
        {
            // The filter is copied before branching so that Items, Title and the print heading all
            // agree.
            ContractType = Filter.ContractType;
            ReportType = Filter.ReportType;

            // Any ContractType other than Loan falls to the purchases-and-sales branch.
            if (ContractType == ContractType.Loan)
            {
                // ReportType 0 selects per-month rows, and any other value selects per-day rows.
                Items = ReportType == 0 ? _statisticsService.GetLoansPaymentsPerMonth(filters) : _statisticsService.GetLoansPaymentsPerDay(filters);
                Title = ReportType == 0 ? "Wartość udzielonych pożyczek i dokonanych spłat w kolejnych miesiącach w zadanym okresie czasu" :
                    "Wartość udzielonych pożyczek i dokonanych spłat w kolejnych dniach w zadanym okresie czasu";
            }
            else
            {
                Items = ReportType == 0 ? _statisticsService.GetPurchasesSalesPerMonth(filters) : _statisticsService.GetPurchasesSalesPerDay(filters);
                Title = ReportType == 0 ? "Wartość zakupionych i sprzedanych towarów w kolejnych miesiącach w zadanym okresie czasu" :
                    "Wartość zakupionych i sprzedanych towarów w kolejnych dniach w zadanym okresie czasu";
            }
            // Rows dated DateTime.MinValue stay in Items, and so in the printout, but are left out
            // of Chart.
            Chart = Items.Where(x => x.Date != DateTime.MinValue).ToList();
        }

        #region parameter properties

        private IList<Statisticts> _items;
        public IList<Statisticts> Items
        {
            get { return _items; }
            set { SetProperty(ref _items, value, () => Items); }
        }

        private IList<Statisticts> _chart;
        public IList<Statisticts> Chart
        {
            get { return _chart; }
            set { SetProperty(ref _chart, value, () => Chart); }
        }

        private string _title;
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value, () => Title); }
        }

        private ContractType _contractType;
        public ContractType ContractType
        {
            get { return _contractType; }
            set { SetProperty(ref _contractType, value, () => ContractType); }
        }

        private int _reportType;
        public int ReportType
        {
            get { return _reportType; }
            set { SetProperty(ref _reportType, value, () => ReportType); }
        }

        #endregion

        #region command methods

        private bool CanPrint()
        {
            // This is false until the first refresh and also when the query returns no rows.
            return Items != null && Items.Count > 0;
        }

        private void OnPrint()
        {
            // Table codes come from Items together with the filter's last built description, and
            // the heading follows the ContractType copied at refresh.
            ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować zestawienie statystyczne?",
                viewer =>
                 viewer.AddTableCodes(
                    new StatisticsCodes().GetTableCodes(Items, false), Filter.CriterionDescription)
                   .Generate(ContractType == ContractType.Loan ? "Statystyki - dynamika rynku pożyczek" : "Statystyki - dynamika rynku sprzedaży"));
        }

        #endregion
    }
}
