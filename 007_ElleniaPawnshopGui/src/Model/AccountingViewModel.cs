using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Input;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Gui.Model.Config;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Gui.Reports;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Reports;

namespace Ellenia.Pawnshop.Gui.Model
{
    /// <summary>
    /// The accounting reports (module "Raporty"): the reports of ReportNames.AccountingReports that
    /// a service gives data for, narrowed to the chosen report set, each printed over the filter's
    /// period and points with its template (the report's title) and its 009 codes.
    /// </summary>
    public class AccountingViewModel : FilteredViewModel<AccountingFilterModel>
    {
        private readonly IEventsService _eventsService;
        private readonly IDictionary<int, Func<IList<ICriterion>, DataTable>> _sources;
        private IList<ReportItem> _reports;
        private ReportItem _selectedReport;

        public AccountingViewModel()
        {
            _eventsService = ServiceLocator.GetService<IEventsService>();
            _sources = new Dictionary<int, Func<IList<ICriterion>, DataTable>>
            {
                { ReportNames.EVENTS_ACCOUNTING_LOANS_DAILY_ID, f => new AccountingLoansDailyViewCodes().GetTableCodes(Rows<AccountingLoansDailyView>(f, "Date"), false) },
                { ReportNames.EVENTS_ACCOUNTING_LOANS_ID, f => new AccountingLoansViewCodes().GetTableCodes(Rows<AccountingLoansView>(f, "Date"), false) },
                { ReportNames.EVENTS_ACCOUNTING_ALL_SALES_ID, f => new AccountingSalesViewCodes().GetTableCodes(Rows<AccountingSalesView>(f, "Date"), false) },
                { ReportNames.EVENTS_ACCOUNTING_CONTRACT_ID, f => new AccountingContractViewCodes().GetTableCodes(Rows<AccountingContractView>(f, "Date"), false) },
                { ReportNames.EVENTS_ACCOUNTING_CONTRACT_1000_ID, f => new PurchaseViewCodes().GetTableCodes(Rows<PurchasePrintView>(f.Concat(new[] { Expression.Gt("Amount", 1000m) }).ToList(), "Date"), false) },
                { ReportNames.EVENTS_ACCOUNTING_POINT_STATE_ID, f => new AccountingPointStateCodes().GetTableCodes(_eventsService.GetPointsState(Filter.ToDate ?? DateTime.Today, Filter.GetPoints()), false) },
                { ReportNames.EVENTS_ACCOUNTING_POINT_STATS_ID, f => new AccountingPointStatsCodes().GetTableCodes(_eventsService.GetPointsStats(Filter.FromDate ?? DateTime.Today, Filter.ToDate ?? DateTime.Today, Filter.GetPoints()), false) },
                { ReportNames.EVENTS_ACCOUNTING_POINT_EMPLOYEE_SETTLEMENT_ID, f => new EmployeeSettlementCodes().GetTableCodes(_eventsService.GetEmployeeSetlement(Filter.FromDate ?? DateTime.Today, Filter.ToDate ?? DateTime.Today, Filter.GetPoints()), false) },
            };
            Filter.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "ReportSetId" || e.PropertyName == "ReportSets")
                    BuildReports();
            };
        }

        public IList<ReportItem> Reports
        {
            get { return _reports; }
            set { SetProperty(ref _reports, value, () => Reports); }
        }

        public ReportItem SelectedReport
        {
            get { return _selectedReport; }
            set
            {
                SetProperty(ref _selectedReport, value, () => SelectedReport);
                RefreshCommandsState();
            }
        }

        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            return mcBuilder
                .AddNewCommand(new DelegateCommand(OnPrint, () => SelectedReport != null), Resources.CMD_REPORTS_PRINT, Resources.CMD_REPORTS_PRINT_TOOLTIP, "350", "print.png", Key.F5)
                .AddNewCommand(new DelegateCommand(() => Filter.DefineReportSets(Filter.ReportSetId)), Resources.CMD_REPORTS_SETS, Resources.CMD_REPORTS_SETS_TOOLTIP, "350", "edit.png")
                .ToList();
        }

        protected override void OnInitialize()
        {
            BuildReports();
            base.OnInitialize();
        }

        /// <summary>
        /// The reports with a data source, those of the chosen set only when a set is chosen
        /// (ReportSet.Reports holds ";id;id;").
        /// </summary>
        private void BuildReports()
        {
            var set = Filter.ReportSetId == 0 ? null : Global.ReportSets.FirstOrDefault(x => x.Id == Filter.ReportSetId);
            Reports = ReportNames.AccountingReports
                .Where(r => _sources.ContainsKey(r.Item1))
                .Where(r => set == null || (set.Reports ?? "").Contains(";" + r.Item1 + ";"))
                .Select(r => new ReportItem { Id = r.Item1, Group = r.Item2, Template = r.Item3 })
                .ToList();
            SelectedReport = Reports.FirstOrDefault();
        }

        /// <summary>
        /// The schedule's PCC task (action 103) opens this module on the contracts above 1 000 zł
        /// of its period, written "from|to".
        /// </summary>
        public void FilterPccByDate(string filter)
        {
            var dates = (filter ?? "").Split('|');
            DateTime date;
            if (dates.Length > 0 && DateTime.TryParse(dates[0], out date))
                Filter.FromDate = date;
            if (dates.Length > 1 && DateTime.TryParse(dates[1], out date))
                Filter.ToDate = date;
            Filter.ReportSetId = 0;
            BuildReports();
            SelectedReport = Reports.FirstOrDefault(x => x.Id == ReportNames.EVENTS_ACCOUNTING_CONTRACT_1000_ID) ?? SelectedReport;
        }

        /// <summary>The rows of one accounting view of the filter's points and period.</summary>
        private IList<T> Rows<T>(IList<ICriterion> filter, string sort) where T : class
        {
            var loader = _eventsService.GetDataLoader(typeof(T));
            loader.SetFilter(filter);
            loader.SetSort(Order.Asc(sort));
            return loader.GetDataItems<T>();
        }

        private IList<ICriterion> BuildFilter()
        {
            var filter = Filter.BuildCriterions().Where(x => !(x is SimpleExpression) || ((SimpleExpression)x).PropertyName != "IdCompany").ToList();
            filter.Add(Expression.In("IdCompany", Filter.GetPoints() ?? new[] { Global.IdCompany }));
            return filter;
        }

        private void OnPrint()
        {
            var report = SelectedReport;
            ReportViewer.DoPrintout(string.Format("Czy na pewno chcesz wydrukować raport: {0}?", report.Description), viewer =>
                viewer.AddTableCodes(_sources[report.Id](BuildFilter()), Filter.CriterionDescription)
                    .Generate(report.Template));
        }
    }
}
