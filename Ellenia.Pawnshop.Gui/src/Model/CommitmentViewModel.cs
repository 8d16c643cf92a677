/*
 * Shows a cash-commitment snapshot for one date and the current company. RefreshItems fetches a
 * single Commitment from the statistics service and splits its figures into three label-to-amount
 * dictionaries for charts. It also builds two table lists that each add a summed total row. The
 * print command reads the same Commitment and the filter date, and it is enabled only once a
 * refresh has filled Items1. The criteria list passed to RefreshItems is not used: only
 * Filter.Date and Global.IdCompany select the data.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Reports;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Core.Gui.Model.Common;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class CommitmentViewModel : FilteredViewModel<CommitmentFilterModel>
    {
        private readonly IStatisticsService _statisticsService;
        
        public CommitmentViewModel()
        {
            // The service is resolved once, here in the constructor, and every refresh relies on
            // it being set.
            _statisticsService = Ellenia.Core.Services.Model.ServiceLocator.GetService<IStatisticsService>();
        }

        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            // Registers a single print command whose enabled state comes from CanPrint.
            return mcBuilder
               .AddNewCommand(
               new DelegateCommand(OnPrint, CanPrint),
               Resources.CMD_STATISTICTS_PRINT,
               Resources.CMD_STATISTICTS_PRINT_TOOLTIP, "605", "print.png", Key.F5)
               .ToList();
        }

        protected override void RefreshItems(IList<ICriterion> filters)
        {
            // The filters argument is ignored here, so the snapshot depends only on the filter
            // date and the company held in Global.
            Commitment = _statisticsService.GetCashCommitment(Filter.Date, Global.IdCompany);

            Chart1 = new Dictionary<string, decimal>
            {
                { "Umowy bieżące", Commitment.LoansCurrent },
                { "Umowy zaległe", Commitment.LoansOverdue }
            };

            Chart2 = new Dictionary<string, decimal>
            {
                { "Towary zakupione", Commitment.ThingsPurchases },
                { "Towary przyjęte", Commitment.ThingsInputs },
                { "Towary przewłaszczone", Commitment.ThingsAlienations }
            };

            Chart3 = new Dictionary<string, decimal>
            {
                { "Gotówka", Commitment.CashState }
            };

            // Appends one total row labelled "Ł Ą C Z N I E:" that holds the sum of the chart
            // values. For example, LoansCurrent 1000 and LoansOverdue 250 give the rows 1000, 250
            // and 1250, while Chart1 itself keeps only the two parts.
            Items1 = Chart1.Concat(Enumerable.Repeat(new KeyValuePair<string, decimal>("Ł Ą C Z N I E:", Chart1.Sum(x => x.Value)), 1)).ToList();
            // The same pattern applies to the three goods figures, so Items2 always ends up with
            // four rows.
            Items2 = Chart2.Concat(Enumerable.Repeat(new KeyValuePair<string, decimal>("Ł Ą C Z N I E:", Chart2.Sum(x => x.Value)), 1)).ToList();

            // Wraps the single snapshot in a one-element list.
            Items = new List<Commitment> { Commitment };
        }

        #region parameter properties

        private Commitment _commitment;
        public Commitment Commitment
        {
            get { return _commitment; }
            set { SetProperty(ref _commitment, value, () => Commitment); }
        }

        private IDictionary<string, decimal> _chart1;
        public IDictionary<string, decimal> Chart1
        {
            get { return _chart1; }
            set { SetProperty(ref _chart1, value, () => Chart1); }
        }

        private IDictionary<string, decimal> _chart2;
        public IDictionary<string, decimal> Chart2
        {
            get { return _chart2; }
            set { SetProperty(ref _chart2, value, () => Chart2); }
        }

        private IDictionary<string, decimal> _chart3;
        public IDictionary<string, decimal> Chart3
        {
            get { return _chart3; }
            set { SetProperty(ref _chart3, value, () => Chart3); }
        }

        private IList<Commitment> _items;
        public IList<Commitment> Items
        {
            get { return _items; }
            set { SetProperty(ref _items, value, () => Items); }
        }

        private IList<KeyValuePair<string, decimal>> _items1;
        public IList<KeyValuePair<string, decimal>> Items1
        {
            get { return _items1; }
            set { SetProperty(ref _items1, value, () => Items1); }
        }

        private IList<KeyValuePair<string, decimal>> _items2;
        public IList<KeyValuePair<string, decimal>> Items2
        {
            get { return _items2; }
            set { SetProperty(ref _items2, value, () => Items2); }
        }

        #endregion

        #region command methods

        /// <summary>
        /// Every completed refresh gives Items1 at least the total row, so this is false only
        /// before the first refresh.
        /// </summary>
        private bool CanPrint()
        {
            return Items1 != null && Items1.Count > 0;
        }

        private void OnPrint()
        {
            // The printout is built from Commitment's own codes, not from the chart dictionaries,
            // and adds a line giving the filter date.
            ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować raport zaangażowania gotówki?",
                viewer =>
                 viewer.AddPlainCodes(
                    new CashCommitmentCodes().GetItemCodes(Commitment), string.Format("Stan na dzień: {0}", Filter.Date.ToShortDateString()))
                   .Generate("Statystyki - zaangazowanie kapitału"));
        }

        #endregion
    }
}
