/*
 * Builds the register of takeovers from StoreAlienationsFilterModel's criteria and lets a row's
 * contract be opened, the list printed or exported. The filter turns its fields into criteria,
 * always limited to the current company, and into a readable description of them. The view model
 * loads AlienationView rows through a data loader from the store service, newest takeover first, a
 * page at a time. Printing asks that same loader for all rows and heads the printout with the
 * filter's description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Gui.Helpers;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Reports;
using Expression = Ellenia.Core.Services.Model.Criteria.Expression;

namespace Ellenia.Pawnshop.Gui.Model
{
	/// <summary>
	/// The register of alienations: the things taken over from the point's contracts (pledges of
	/// loans forfeited, things of purchases), with the date and value of each takeover.
	/// </summary>
	public class StoreAlienationsViewModel : FilteredListViewModel<StoreAlienationsFilterModel, AlienationView>
	{
		private IStoreService _storeService;
		private IDataViewLoader _loader;

		/// <summary>
		/// The store service is set before the base initialisation, since BuildItems reads it.
		/// </summary>
		protected override void OnInitialize()
		{
			_storeService = ServiceLocator.GetService<IStoreService>();
			base.OnInitialize();
		}

		/// <summary>
		/// Show needs a selected row; print and export need a non-empty list.
		/// </summary>
		protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
			=> mcBuilder
				.AddNewCommand(new DelegateCommand(OnShowContract, IsSelectedItem), Resources.CMD_CONTRACTS_SHOW, Resources.CMD_CONTRACTS_SHOW_TOOLTIP, null, "show.png", Key.Return)
				.AddNewCommand(new DelegateCommand(OnPrint, ContainsItems), Resources.CMD_STORE_PRINT_LIST, Resources.CMD_STORE_PRINT_LIST_TOOLTIP, "260", "print.png", Key.F5)
				.AddNewCommand(new DelegateCommand(() => DoExport(PrintoutName), ContainsItems), Resources.CMD_STORE_EXPORT_CSV, Resources.CMD_STORE_EXPORT_CSV_TOOLTIP, "260", "export.png", Key.F7)
				.ToList();

		/// <summary>The printout (and its template's name) and the export's file name.</summary>
		public const string PrintoutName = "Magazyn - przewłaszczenia";

		protected override IList<AlienationView> BuildItems()
		{
			// A new loader is made on each build and kept, so OnPrint reads the rows of the latest
			// filter.
			_loader = _storeService.GetDataLoader(typeof(AlienationView));
			_loader.SetSort(Order.Desc("AlienationDate"));
			// Rows are fetched in pages of 100 as the list needs them.
			return new VirtualizingCollection<AlienationView>(_loader, 100);
		}

		private void OnShowContract()
		{
			new ContractViewer().ShowContract(SelectedItem.IdContract);
		}

		private void OnPrint()
		{
			// Depends on _loader from BuildItems; the print command is only enabled once the list
			// holds items.
			ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować rejestr przewłaszczeń?", viewer =>
			{
				// Every row the filter finds, not only the pages loaded on screen.
				var items = _loader.GetDataItems<AlienationView>();
				viewer.AddTableCodes(new AlienationViewCodes().GetTableCodes(items), Filter.CriterionDescription).Generate(PrintoutName);
			});
		}
	}

	/// <summary>
	/// Filter of the alienations register: the point's takeovers within a period, by contract
	/// number, description or customer.
	/// </summary>
	public class StoreAlienationsFilterModel : FilterModel
	{
		private DateTime? _fromDate;
		private DateTime? _toDate;
		private string _contractNo;
		private string _description;
		private string _customer;

		/// <summary>
		/// Starts with the default criteria, so the first load covers the current month.
		/// </summary>
		public StoreAlienationsFilterModel()
		{
			ClearCriterions();
		}

		public DateTime? FromDate { get { return _fromDate; } set { SetProperty(ref _fromDate, value, () => FromDate); } }
		public DateTime? ToDate { get { return _toDate; } set { SetProperty(ref _toDate, value, () => ToDate); } }
		public string ContractNo { get { return _contractNo; } set { SetProperty(ref _contractNo, value, () => ContractNo); } }
		public string Description { get { return _description; } set { SetProperty(ref _description, value, () => Description); } }
		public string Customer { get { return _customer; } set { SetProperty(ref _customer, value, () => Customer); } }

		public override IList<ICriterion> BuildCriterions()
		{
			// The company criterion is always added, whatever else is set or cleared.
			var criteria = new List<ICriterion> { Expression.Eq("IdCompany", Global.IdCompany) };
			var desc = new List<string>();

			if (FromDate.HasValue)
			{
				// Only the date part counts: a FromDate with a time still includes the whole first
				// day.
				criteria.Add(Expression.Ge("AlienationDate", FromDate.Value.Date));
				desc.Add(string.Format("Od: {0:d}", FromDate));
			}
			if (ToDate.HasValue)
			{
				// The whole last day counts.
				criteria.Add(Expression.Lt("AlienationDate", ToDate.Value.Date.AddDays(1)));
				desc.Add(string.Format("Do: {0:d}", ToDate));
			}
			if (!string.IsNullOrWhiteSpace(ContractNo))
			{
				// A number that does not parse adds neither a criterion nor a description, so it
				// does not narrow the list.
				var number = Number.ParseExact(ContractNo);
				if (number != null)
				{
					criteria.Add(Expression.Eq("ContractNo", number));
					desc.Add("Umowa: " + ContractNo);
				}
			}
			if (!string.IsNullOrWhiteSpace(Description))
			{
				// Trimmed and wrapped in % for a contains-match; the description shows the text as
				// typed.
				criteria.Add(Expression.Like("Description", "%" + Description.Trim() + "%"));
				desc.Add("Opis: " + Description);
			}
			if (!string.IsNullOrWhiteSpace(Customer))
			{
				criteria.Add(Expression.Like("Customer", "%" + Customer.Trim() + "%"));
				desc.Add("Klient: " + Customer);
			}

			// Parts are joined by two spaces; with no date or text set only the company criterion
			// stays, and the description is empty.
			CriterionDescription = string.Join("  ", desc);
			return criteria;
		}

		public override void ClearCriterions()
		{
			// The current month by default.
			FromDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
			// For example, on the 15th of a month the period runs from the 1st to the 15th.
			ToDate = DateTime.Today;
			ContractNo = null;
			Description = null;
			Customer = null;
		}
	}
}
