/*
 * Lists sales totals by goods category for one store and an optional sale-date range.
 * SalesByCategoryFilterModel turns its store and dates into query criteria and a readable
 * CriterionDescription. The view model passes those criteria and a single sort order to the
 * statistics service on every refresh. The print command reuses the description built during the
 * last refresh, and sorting is done by the service through the order list rather than in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Model.Common;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Gui.Model
{
	public class SalesByCategoryFilterModel : PointFilterModel
	{
		public SalesByCategoryFilterModel()
		{
			// The default range is the current month so far: on the 17th, FromDate is the 1st and
			// ToDate is the 17th. ClearCriterions instead leaves both dates null, which removes
			// the date bounds.
			FromDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
			ToDate = DateTime.Today;
			IdStore = 1;
		}

		public IList<ThingStore> ThingStores
		{
			get { return Global.ThingStores; }
		}

		private int _idStore;
		public int IdStore
		{
			get { return _idStore; }
			set { SetProperty(ref _idStore, value, () => IdStore); }
		}

		private DateTime? _fromDate;
		public DateTime? FromDate
		{
			get { return _fromDate; }
			set { SetProperty(ref _fromDate, value, () => FromDate); }
		}

		private DateTime? _toDate;
		public DateTime? ToDate
		{
			get { return _toDate; }
			set { SetProperty(ref _toDate, value, () => ToDate); }
		}

		public override IList<ICriterion> BuildCriterions()
		{
			var criterions = base.BuildCriterions();

			criterions.Add(Expression.Eq("IdStore", IdStore));
			// If no store in Global.ThingStores has this Id, FirstOrDefault yields null and the
			// store name prints empty. The IdStore criterion is still added.
			CriterionDescription += string.Format("  Magazyn: {0}", ThingStores.Where(x => x.Id == IdStore).Select(x => x.Description).FirstOrDefault());

			if (FromDate != null)
			{
				criterions.Add(Expression.Ge("SaleDate", FromDate.Value));
				CriterionDescription += string.Format("  Od daty: {0}", FromDate.Value.ToShortDateString());
			}
			if (ToDate != null)
			{
				// The upper bound is exclusive at the midnight after ToDate, so the whole last day
				// is included. With ToDate on the 15th, a sale at 18:30 on the 15th is kept and
				// one at 00:00 on the 16th is dropped.
				criterions.Add(Expression.Lt("SaleDate", ToDate.Value.AddDays(1)));
				CriterionDescription += string.Format("  Do daty: {0}", ToDate.Value.ToShortDateString());
			}

			return criterions;
		}

		public override void ClearCriterions()
		{
			base.ClearCriterions();

			IdStore = 1;
			FromDate = null;
			ToDate = null;
		}
	}

	public class SalesByCategoryViewModel : FilteredListViewModel<SalesByCategoryFilterModel, SalesByCategory>
    {
        private IStatisticsService _statisticsService;

        protected override void OnInitialize()
        {
            // RefreshItems uses this field, so it is set before the base initialisation runs.
            _statisticsService = Ellenia.Core.Services.Model.ServiceLocator.GetService<IStatisticsService>();
            base.OnInitialize();
        }

		/// <summary>
		/// The default sort is ascending by category description, and OnSort replaces this list
		/// with one new order.
		/// </summary>
		private IList<Order> _orders = new List<Order> { new Order("CategoryDescription", true) };

        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
			return mcBuilder
				.AddNewCommand(
				new DelegateCommand(OnPrintStoreHistory, ContainsItems),
				Resources.CMD_STORE_PRINT,
				Resources.CMD_STORE_PRINT_TOOLTIP, "605", "print.png", Key.F5)
				.AddNewCommand(
				new DelegateCommand(OnExport, ContainsItems),
				Resources.CMD_STORE_EXPORT,
				Resources.CMD_STORE_EXPORT_TOOLTIP, "607", "export.png", Key.F6)
				.ToList();
        }

		protected override void RefreshItems()
        {
            IdStore = Filter.IdStore;
			// BuildCriterions also rebuilds Filter.CriterionDescription, which OnPrintStoreHistory
			// prints later.
			Items = _statisticsService.GetSalesByCategory(Filter.BuildCriterions(), _orders);
			// Items has just changed, so the enabled states of both commands are re-evaluated.
			this.RefreshCommandsState();
			OnPropertyChanged(() => CountDesc);
		}

		protected override void OnSort(string property, bool asc)
		{
			_orders = new List<Order> { new Order(property, asc) };
			// Sorting re-queries the service with the new order and does not reorder the current
			// list in memory.
			RefreshItems();
		}
		
        #region current record properties

        private int _idStore;
        public int IdStore
        {
            get { return _idStore; }
            set { SetProperty(ref _idStore, value, () => IdStore); }
        }
        #endregion

        public void OnPrintStoreHistory()
        {
            ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować listę sprzedaży według kategorii?",
                viewer =>
                    viewer.AddTableCodes(new SalesByCategoryCodes().GetTableCodes(this.Items, true), Filter.CriterionDescription)
                    .Generate("Statystyki - sprzedaż według kategorii"));
        }


		public void OnExport()
		{
			DoExport("Statystyki - sprzedaż według kategorii");
		}
    }
}
