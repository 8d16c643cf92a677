/*
 * Lists the accounting reports a user can print and prints the chosen one over the filter's points
 * and period. The constructor maps each report id to a function that turns a list of criteria into
 * a table of report codes. BuildReports keeps the entries of ReportNames.AccountingReports that
 * have such a function and belong to the chosen set, and it runs again on initialization and
 * whenever the filter's set or sets change. OnPrint passes BuildFilter's criteria to the selected
 * report's function and generates the printout from its template. Period reports load view rows
 * through the events service's data loader, while state reports build their own criteria in State
 * for the day StateAt.
 */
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
    /// period (a state on its last day) and points with its template (the report's title) and its
    /// Ellenia.Pawnshop.Services.Model codes.
    /// </summary>
    public class AccountingViewModel : FilteredViewModel<AccountingFilterModel>
    {
        private readonly IEventsService _eventsService;
        private readonly IStoreService _storeService;
        /// <summary>
        /// Keyed by report id, each function gets BuildFilter's criteria; the state, statistics,
        /// settlement and inventory entries ignore that argument and read Filter directly.
        /// </summary>
        private readonly IDictionary<int, Func<IList<ICriterion>, DataTable>> _sources;
        private IList<ReportItem> _reports;
        private ReportItem _selectedReport;

        /// <summary>
        /// Services are fetched once here, so a locator without IEventsService or IStoreService
        /// fails construction rather than a later print.
        /// </summary>
        public AccountingViewModel()
        {
            _eventsService = ServiceLocator.GetService<IEventsService>();
            _storeService = ServiceLocator.GetService<IStoreService>();
            // A collection initializer calls Add, so a repeated report id throws at construction;
            // OnPrint indexes this dictionary without checking, which relies on BuildReports
            // listing only ids present here.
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
                // The registers of the period: contracts of a kind, takeovers of pledges, refunds,
                // cash expenses and supplements, receipts of new or used goods, sales and the
                // store's receipts and issues.
                { ReportNames.EVENTS_ACCOUNTING_LOANS_PAWNS_REGISTRY_ID, f => new LoanViewCodes().GetTableCodes(Rows<LoanPrintView>(With(f, Expression.Eq("Type", (int)LoanType.Pawns)), "Date"), false) },
                { ReportNames.EVENTS_ACCOUNTING_LOANS_GUARANTORS_REGISTRY_ID, f => new LoanViewCodes().GetTableCodes(Rows<LoanPrintView>(With(f, Expression.Eq("Type", (int)LoanType.Guarantors)), "Date"), false) },
                { ReportNames.EVENTS_ACCOUNTING_LOANS_BILLOFEXCHANGE_REGISTRY_ID, f => new LoanViewCodes().GetTableCodes(Rows<LoanPrintView>(With(f, Expression.Eq("Type", (int)LoanType.BillOfExchange)), "Date"), false) },
                { ReportNames.EVENTS_ACCOUNTING_LOANS_INSTALLMENT_REGISTRY_ID, f => new LoanViewCodes().GetTableCodes(Rows<LoanPrintView>(With(f, Expression.Eq("Type", (int)LoanType.Installment)), "Date"), false) },
                { ReportNames.EVENTS_ACCOUNTING_LOANS_PAWNS_ALENATIONS_ID, f => new AlienationViewCodes().GetTableCodes(Rows<AlienationView>(With(Period(f, "AlienationDate"), Expression.Eq("ContractType", (int)ContractType.Loan)), "AlienationDate"), false) },
                { ReportNames.EVENTS_ACCOUNTING_REFUNDS_ID, f => new RefundViewCodes().GetTableCodes(Rows<RefundView>(f, "Date"), false) },
                { ReportNames.EVENTS_ACCOUNTING_WITHDRAWAL_CHARGES_ID, f => new PurchasePaymentViewCodes().GetTableCodes(Rows<PurchasePaymentView>(With(f, Expression.Eq("IsCancelation", true)), "Date"), false) },
                { ReportNames.EVENTS_ACCOUNTING_EXPENSES_SUPPLEMENTS_ID, f => new ExpanseViewCodes().GetTableCodes(Rows<ExpanseView>(f, "Date"), false) },
                { ReportNames.EVENTS_ACCOUNTING_PURCHASE_STANDARD_REGISTRY_ID, f => new PurchaseViewCodes().GetTableCodes(Rows<PurchasePrintView>(With(f, Expression.Eq("Type", Purchase.STANDARD)), "Date"), false) },
                { ReportNames.EVENTS_ACCOUNTING_PURCHASE_REDEMPTION_REGISTRY_ID, f => new PurchaseViewCodes().GetTableCodes(Rows<PurchasePrintView>(With(f, Expression.Eq("Type", Purchase.REDEMPTION)), "Date"), false) },
                { ReportNames.EVENTS_ACCOUNTING_PURCHASE_PRELIMINARY_REGISTRY_ID, f => new PurchaseViewCodes().GetTableCodes(Rows<PurchasePrintView>(With(f, Expression.Eq("Type", Purchase.PRELIMINARY)), "Date"), false) },
                { ReportNames.EVENTS_ACCOUNTING_PURCHASE_RESERVATION_REGISTRY_ID, f => new PurchaseViewCodes().GetTableCodes(Rows<PurchasePrintView>(With(f, Expression.Eq("Type", Purchase.RESERVATION)), "Date"), false) },
                { ReportNames.EVENTS_ACCOUNTING_PURCHASE_NEWTHINGS_REGISTRY_ID, f => new InternalViewCodes().GetTableCodes(Rows<InternalView>(With(f, Expression.Eq("ThingType", ThingType.New)), "Date"), false) },
                { ReportNames.EVENTS_ACCOUNTING_PURCHASE_OLDTHINGS_REGISTRY_ID, f => new InternalViewCodes().GetTableCodes(Rows<InternalView>(With(f, Expression.Eq("ThingType", ThingType.Used)), "Date"), false) },
                { ReportNames.EVENTS_ACCOUNTING_PURCHASE_SALES_ID, f => new AccountingSalesViewCodes().GetTableCodes(Rows<AccountingSalesView>(With(f, Expression.Eq("ContractType", (int)ContractType.Purchase)), "Date"), false) },
                { ReportNames.EVENTS_ACCOUNTING_LOAN_SALES_ID, f => new AccountingSalesViewCodes().GetTableCodes(Rows<AccountingSalesView>(With(f, Expression.Eq("ContractType", (int)ContractType.Loan)), "Date"), false) },
                { ReportNames.EVENTS_ACCOUNTING_THINGS_INPUTS_ID, f => new StoreInputsCodes().GetTableCodes(Rows<StoreInputsView>(f, "Date"), false) },
                { ReportNames.EVENTS_ACCOUNTING_THINGS_OUTPUTS_ID, f => new StoreOutputsCodes().GetTableCodes(Rows<StoreOutputsView>(f, "Date"), false) },
                // The states on the filter's last day: the contracts whose things are in the
                // store then (the services add the total row) and the things themselves.
                { ReportNames.EVENTS_ACCOUNTING_LOANS_PAWNS_INVENTORY_ID, f => LoanInventory(LoanType.Pawns, Alienated(false)) },
                { ReportNames.EVENTS_ACCOUNTING_LOANS_PAWNS_ALIENATION_INVENTORY_ID, f => LoanInventory(LoanType.Pawns, Alienated(true)) },
                { ReportNames.EVENTS_ACCOUNTING_PURCHASE_STANDARD_INVENTORY_ID, f => PurchaseInventory(ContractType.Purchase, Expression.Eq("PurchaseType", Purchase.STANDARD)) },
                { ReportNames.EVENTS_ACCOUNTING_PURCHASE_REDEMPTION_INVENTORY_ID, f => PurchaseInventory(ContractType.Purchase, Expression.Eq("PurchaseType", Purchase.REDEMPTION)) },
                { ReportNames.EVENTS_ACCOUNTING_PURCHASE_PRELIMINARY_INVENTORY_ID, f => PurchaseInventory(ContractType.Purchase, Expression.Eq("PurchaseType", Purchase.PRELIMINARY), Alienated(false)) },
                { ReportNames.EVENTS_ACCOUNTING_PURCHASE_PRELIMINARY_ALIENATION_INVENTORY_ID, f => PurchaseInventory(ContractType.Purchase, Expression.Eq("PurchaseType", Purchase.PRELIMINARY), Alienated(true)) },
                { ReportNames.EVENTS_ACCOUNTING_PURCHASE_RESERVATION_INVENTORY_ID, f => PurchaseInventory(ContractType.Purchase, Expression.Eq("PurchaseType", Purchase.RESERVATION)) },
                { ReportNames.EVENTS_ACCOUNTING_PURCHASE_NEWTHINGS_INVENTORY_ID, f => PurchaseInventory(ContractType.Internal, Expression.Eq("Type", ThingType.New)) },
                { ReportNames.EVENTS_ACCOUNTING_PURCHASE_OLDTHINGS_INVENTORY_ID, f => PurchaseInventory(ContractType.Internal, Expression.Eq("Type", ThingType.Used)) },
                { ReportNames.EVENTS_ACCOUNTING_THINGS_INVENTORY_ID, f => ThingsInventory() },
                { ReportNames.EVENTS_ACCOUNTING_THINGS_INVENTORY_PURCHASE_ID, f => ThingsInventory(Expression.Eq("ContractType", (int)ContractType.Purchase), Expression.Or(Expression.Eq("PurchaseType", Purchase.STANDARD), Alienated(true))) },
                { ReportNames.EVENTS_ACCOUNTING_THINGS_INVENTORY_PAWNS_ID, f => ThingsInventory(Expression.Eq("ContractType", (int)ContractType.Loan), Alienated(false)) },
                { ReportNames.EVENTS_ACCOUNTING_THINGS_INVENTORY_ALIENATION_ID, f => ThingsInventory(Expression.Eq("ContractType", (int)ContractType.Loan), Alienated(true)) },
                { ReportNames.EVENTS_ACCOUNTING_THINGS_INVENTORY_INPUTS_ID, f => ThingsInventory(Expression.Eq("ContractType", (int)ContractType.Internal)) },
                { ReportNames.EVENTS_ACCOUNTING_THINGS_INVENTORY_REPURCHASE_ID, f => ThingsInventory(Expression.Eq("PurchaseType", Purchase.REDEMPTION), Alienated(false)) },
                { ReportNames.EVENTS_ACCOUNTING_THINGS_INVENTORY_REDEMPTION_ID, f => ThingsInventory(Expression.Eq("PurchaseType", Purchase.PRELIMINARY), Alienated(false)) },
                { ReportNames.EVENTS_ACCOUNTING_THINGS_INVENTORY_RESERVATION_ID, f => ThingsInventory(Expression.Eq("PurchaseType", Purchase.RESERVATION), Alienated(false)) },
            };
            // The list is rebuilt only for these two property names, and each rebuild resets the
            // selection to the first report.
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
                // RefreshCommandsState re-evaluates the print command's condition, so an empty
                // list (null selection) disables printing.
                SetProperty(ref _selectedReport, value, () => SelectedReport);
                RefreshCommandsState();
            }
        }

        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            // Print can run only while a report is selected; the second command opens the set
            // definition for the current ReportSetId, whose changes reach BuildReports through the
            // PropertyChanged handler.
            return mcBuilder
                .AddNewCommand(new DelegateCommand(OnPrint, () => SelectedReport != null), Resources.CMD_REPORTS_PRINT, Resources.CMD_REPORTS_PRINT_TOOLTIP, "350", "print.png", Key.F5)
                .AddNewCommand(new DelegateCommand(() => Filter.DefineReportSets(Filter.ReportSetId)), Resources.CMD_REPORTS_SETS, Resources.CMD_REPORTS_SETS_TOOLTIP, "350", "edit.png")
                .ToList();
        }

        protected override void OnInitialize()
        {
            // The report list and selection are filled before the base initialization runs.
            BuildReports();
            base.OnInitialize();
        }

        /// <summary>
        /// The reports with a data source, those of the chosen set only when a set is chosen
        /// (ReportSet.Reports holds ";id;id;").
        /// </summary>
        private void BuildReports()
        {
            // A ReportSetId of 0, or an id missing from Global.ReportSets, leaves set null and so
            // lists every report that has a source.
            var set = Filter.ReportSetId == 0 ? null : Global.ReportSets.FirstOrDefault(x => x.Id == Filter.ReportSetId);
            // The id is wrapped in semicolons so that ids do not match inside longer ones: for
            // Reports ";3;12;", id 12 matches ";12;" while id 2 finds no ";2;"; a set whose
            // Reports is null lists nothing.
            Reports = ReportNames.AccountingReports
                .Where(r => _sources.ContainsKey(r.Item1))
                .Where(r => set == null || (set.Reports ?? "").Contains(";" + r.Item1 + ";"))
                .Select(r => new ReportItem { Id = r.Item1, Group = r.Item2, Template = r.Item3 })
                .ToList();
            // Null when no report passes both checks.
            SelectedReport = Reports.FirstOrDefault();
        }

        /// <summary>
        /// The schedule's PCC task (action 103) opens this module on the contracts above 1 000 zł
        /// of its period, written "from|to".
        /// </summary>
        public void FilterPccByDate(string filter)
        {
            // A null argument becomes one empty part that fails to parse, so both dates stay as
            // they were; a missing or unparsable part likewise keeps its date, and parsing uses
            // the current culture.
            var dates = (filter ?? "").Split('|');
            DateTime date;
            if (dates.Length > 0 && DateTime.TryParse(dates[0], out date))
                Filter.FromDate = date;
            if (dates.Length > 1 && DateTime.TryParse(dates[1], out date))
                Filter.ToDate = date;
            // With no set chosen, the rebuilt list holds every report with a source, including the
            // contract report searched for below.
            Filter.ReportSetId = 0;
            BuildReports();
            // If that report is absent, the first report chosen by BuildReports stays selected.
            SelectedReport = Reports.FirstOrDefault(x => x.Id == ReportNames.EVENTS_ACCOUNTING_CONTRACT_1000_ID) ?? SelectedReport;
        }

        /// <summary>The rows of one accounting view of the filter's points and period.</summary>
        private IList<T> Rows<T>(IList<ICriterion> filter, string sort) where T : class
        {
            // A loader is asked for the view type T; the rows come back sorted ascending on the
            // one column named by sort.
            var loader = _eventsService.GetDataLoader(typeof(T));
            loader.SetFilter(filter);
            loader.SetSort(Order.Asc(sort));
            return loader.GetDataItems<T>();
        }

        /// <summary>The filter narrowed by the conditions given.</summary>
        private static IList<ICriterion> With(IList<ICriterion> filter, params ICriterion[] conditions)
        {
            // Returns a new list of the filter's criteria followed by the conditions; the argument
            // list is left unchanged.
            return filter.Concat(conditions).ToList();
        }

        /// <summary>The filter with its period on the date column named instead of Date.</summary>
        private static IList<ICriterion> Period(IList<ICriterion> filter, string date)
        {
            // Only top-level Ge and Lt criteria on Date are rewritten, keeping their values:
            // Ge("Date", d) becomes Ge("AlienationDate", d); other criteria, and any inside an Or,
            // pass through unchanged.
            return filter.Select(x => x is Ge && ((Ge)x).PropertyName == "Date" ? Expression.Ge(date, ((Ge)x).Value)
                : x is Lt && ((Lt)x).PropertyName == "Date" ? Expression.Lt(date, ((Lt)x).Value) : x).ToList();
        }

        /// <summary>The day of the states: the filter's last day, or now.</summary>
        private DateTime StateAt => Filter.ToDate ?? DateTime.Now;

        /// <summary>
        /// The things in the store of the filter's points on the day of the states: taken in by its
        /// end, with their issues up to then (the services keep what is left), and not returned to
        /// their customer; a return is no issue of the store, so the thing's state tells it. The
        /// printout's description becomes the state's day.
        /// </summary>
        private IList<ICriterion> State(params ICriterion[] conditions)
        {
            // The next midnight after StateAt's day, so the Lt tests below take in the whole of
            // that day: a ToDate of day D at any hour gives D+1 at 00:00.
            var end = StateAt.Date.AddDays(1);
            // Called for its effect on Filter's description; OnPrint reads
            // Filter.CriterionDescription only after the report's function has run, so the change
            // reaches the printout.
            Filter.StateOnlyCritrionDescription();
            return With(new List<ICriterion>
            {
                Expression.In("IdCompany", Filter.GetPoints() ?? new[] { Global.IdCompany }),
                Expression.Lt("InDate", end),
                Expression.Or(Expression.IsNull("OutDate"), Expression.Lt("OutDate", end)),
                Expression.Not(Expression.Eq("Status", ThingStatus.Returned))
            }, conditions);
        }

        /// <summary>Things taken over by the day of the states, or not (yet) taken over then.</summary>
        private ICriterion Alienated(bool alienated)
        {
            // The two branches are complementary: a date at or before StateAt counts as taken
            // over, while no date or a later one does not; the comparison is with StateAt itself,
            // not the next midnight used in State.
            return alienated
                ? (ICriterion)Expression.Le("AlienationDate", StateAt)
                : Expression.Or(Expression.IsNull("AlienationDate"), Expression.Gt("AlienationDate", StateAt));
        }

        private DataTable LoanInventory(LoanType type, ICriterion alienation)
        {
            // Adds the loan contract type, the given loan type and the taken-over test to State's
            // criteria; the day of the states is passed to the service as well as used inside the
            // criteria.
            var filter = State(Expression.Eq("ContractType", (int)ContractType.Loan), Expression.Eq("LoanType", (int)type), alienation);
            return new LoanInventoryViewCodes().GetTableCodes(_eventsService.GetLoanInventoryView(StateAt, filter), true);
        }

        private DataTable PurchaseInventory(ContractType type, params ICriterion[] conditions)
        {
            // The contract type is appended after the given conditions; ContractType.Internal with
            // a Type condition selects the store's own new or used things.
            var filter = State(conditions.Concat(new[] { Expression.Eq("ContractType", (int)type) }).ToArray());
            return new PurchaseInventoryViewCodes().GetTableCodes(_eventsService.GetPurchaseInventoryView(StateAt, filter), true);
        }

        private DataTable ThingsInventory(params ICriterion[] conditions)
        {
            // Rows are ordered by ContractNo ascending; with no conditions, State's criteria alone
            // give every thing held in the store on the day of the states.
            return new InventoryCodes().GetTableCodes(_storeService.GetInventoryView(StateAt, State(conditions), new List<Order> { Order.Asc("ContractNo") }, true), true);
        }

        private IList<ICriterion> BuildFilter()
        {
            // Removes the filter's own simple IdCompany criteria and adds one In over the chosen
            // points, or Global.IdCompany, so the point restriction appears exactly once;
            // IdCompany criteria that are not SimpleExpression pass through.
            var filter = Filter.BuildCriterions().Where(x => !(x is SimpleExpression) || ((SimpleExpression)x).PropertyName != "IdCompany").ToList();
            filter.Add(Expression.In("IdCompany", Filter.GetPoints() ?? new[] { Global.IdCompany }));
            return filter;
        }

        private void OnPrint()
        {
            // The selection is copied into a local, so the lambda prints the report chosen at this
            // moment even if SelectedReport changes before the viewer calls back.
            var report = SelectedReport;
            // Asks for confirmation with the report's description; arguments are evaluated left to
            // right, so the source's table is built before CriterionDescription is read, which
            // lets State's description change appear on the printout.
            ReportViewer.DoPrintout(string.Format("Czy na pewno chcesz wydrukować raport: {0}?", report.Description), viewer =>
                viewer.AddTableCodes(_sources[report.Id](BuildFilter()), Filter.CriterionDescription)
                    .Generate(report.Template));
        }
    }
}
