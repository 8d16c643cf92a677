/*
 * Monthly statistics screen built the same way as the per-day one. RefreshItems uses the filter's
 * report kind to fetch loan and payment totals or purchase and sale totals per month from the
 * events service, sets the title and derives the chart rows. Printing reuses the loaded rows.
 */
namespace Ellenia.Pawnshop.Gui.Model
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Input;

	using Ellenia.Core.Gui.Model.Base;
	using Ellenia.Pawnshop.Gui.Properties;
	using Ellenia.Pawnshop.Gui.Reports;
	using Ellenia.Pawnshop.Services.Model;
	using Ellenia.Pawnshop.Services.Model.Contracts;
	using Ellenia.Pawnshop.Utils;

	public class StatistictsPerMonthViewModel : FilteredViewModel<StatisticsFilterModel>
	{
		private readonly IEventsService _contractService;

		/// <summary>
		/// Every row the service returned; both CanPrint and the report read this list.
		/// </summary>
		private IList<Statisticts> _items;

		/// <summary>
		/// Copy of Items without rows dated DateTime.MinValue, replaced on each refresh.
		/// </summary>
		private IList<Statisticts> _chart;

		private string _title;

		private int _reportKind;

		public StatistictsPerMonthViewModel()
		{
			_contractService = ServiceLocator.GetService<IEventsService>();
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
		}

		protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
		{
			return mcBuilder
				.AddNewCommand(
					new DelegateCommand(OnPrint, CanPrint), 
					Resources.CMD_STATISTICTS_PRINT, Resources.CMD_STATISTICTS_PRINT_TOOLTIP, "605", Key.F4)
				.ToList();
		}

		protected override void RefreshItems(IList<ICriterion> filters)
		{
			// A report kind of 0 means loans and payments, and anything else means purchases and
			// sales; OnPrint makes the same choice for its title.
			ReportKind = Filter.ReportKind;

			if (ReportKind == 0)
			{
				Title = "Wartość udzielonych pożyczek i dokonanych spłat w kolejnych miesiącach w zadanym okresie czasu";
				Items = _contractService.GetLoansPaymentsPerMonth(filters);
			}
			else
			{
				Title = "Wartość zakupionych i sprzedanych towarów w kolejnych miesiącach w zadanym okresie czasu";
				Items = _contractService.GetPurchasesSalesPerMonth(filters);
			}

			// Rows dated DateTime.MinValue remain in Items, so they are printed, but they are not
			// charted.
			Chart = Items.Where(x => x.Date != DateTime.MinValue).ToList();
		}

		public IList<Statisticts> Items
		{
			get { return _items; }
			set { SetProperty(ref _items, value, () => Items); }
		}

		public IList<Statisticts> Chart
		{
			get { return _chart; }
			set { SetProperty(ref _chart, value, () => Chart); }
		}

		public string Title
		{
			get { return _title; }
			set { SetProperty(ref _title, value, () => Title); }
		}

		public int ReportKind
		{
			get { return _reportKind; }
			set { SetProperty(ref _reportKind, value, () => ReportKind); }
		}

		/// <summary>
		/// No printing until a refresh has produced at least one row.
		/// </summary>
		private bool CanPrint()
		{
			return Items != null && Items.Count > 0;
		}

		/// <summary>
		/// A failure while building or showing the report is reported in an error message rather
		/// than thrown.
		/// </summary>
		private void OnPrint()
		{
			try
			{
				new ReportViewer()
					.AddPlainCodes(new GlobalCodes().GetItemCodes(Global.Pawnshop))
					.AddTableCodes(new StatisticsCodes().GetTableCodes(Items, false), Filter.CriterionDescription)
					.Generate(ReportKind == 0 ? "Statystyki - dynamika rynku pożyczek" : "Statystyki - dynamika rynku sprzedaży")
					.Show();
			}
			catch (Exception ex)
			{
				MessageBox.ShowError("Błąd podczas generowania raportu", ex);
			}
		}
	}
}
