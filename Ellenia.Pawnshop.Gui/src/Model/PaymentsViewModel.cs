/*
 * Drives a payments list that shows either loan payments or purchase payments, depending on a
 * contract type copied from the filter. RefreshItems reads that type, passes the filter criteria
 * to the matching collection, then refreshes command states and the count text. The print, VAT
 * print, export, count and contract lookup members each branch on type 1 or 2. For any other type,
 * print and export do nothing, CanPrint is false and no contract id is found. Export hands its
 * file path to observers by setting ExportPath and then clearing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Controls;
using System.Windows.Input;
using Ellenia.Core.Gui;
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Helpers;
using Ellenia.Core.Gui.Model;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Gui.Helpers;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Reports;

namespace Ellenia.Pawnshop.Gui.Model
{
	public class PaymentsViewModel : FilteredViewModel<PaymentsFilterModel>
	{
		/// <summary>
		/// Set in OnInitialize; both collection getters call through it, so they must not be read
		/// before initialization.
		/// </summary>
		private IEventsService _contractService;
		/// <summary>
		/// 1 selects the loan payments collection and 2 the purchase payments collection, in every
		/// switch below.
		/// </summary>
		private int _contractType;
		private object _selectedItem;
		private IVirtualizingCollection<PaymentView> _loanPaymentsItems;
		private IVirtualizingCollection<PurchasePaymentView> _purchasePaymentsItems;
		private string _settingName;
		private string _exportPath;

		/// <summary>
		/// Chains four commands: show contract (Return), print (F5), VAT print (F6) and export
		/// (F8). The last three share CanPrint, so they are enabled only when the current list has
		/// items.
		/// </summary>
		protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
		{
			return mcBuilder.AddNewCommand(
				new DelegateCommand(OnShowContractDetails, CanShowContractDetails),
				Resources.CMD_CONTRACTS_SHOW,
				Resources.CMD_CONTRACTS_SHOW_TOOLTIP,
				null, "show.png", 
				Key.Return).AddNewCommand(new DelegateCommand(OnPrint, CanPrint),
				Resources.CMD_PAYMENTS_PRINT,
				Resources.CMD_PAYMENTS_PRINT_TOOLTIP,
				"327",
				"print.png",
				Key.F5).AddNewCommand(new DelegateCommand(OnPrintVat, CanPrint),
				Resources.CMD_PAYMENTS_PRINT_VAT,
				Resources.CMD_PAYMENTS_PRINT_VAT_TOOLTIP,
				"327",
				"print.png",
				Key.F6).AddNewCommand(new DelegateCommand(OnExport, CanPrint),
				Resources.CMD_PAYMENTS_EXPORT,
				Resources.CMD_PAYMENTS_EXPORT_TOOLTIP,
				"328",
				"export.png",
				Key.F8).ToList();
		}

		protected override void OnInitialize()
		{
			_contractService = ServiceLocator.GetService<IEventsService>();

			base.OnInitialize();
		}

		protected override void OnActivate()
		{
			// Data is reloaded on every activation, before the base activation runs.
			RefreshData();
			base.OnActivate();
		}

		protected override void RefreshItems(IList<ICriterion> filters)
		{
			// czyszczenie selekcji
			SelectedItem = null;
			// The filter's type decides which collection receives the criteria; assigning it also
			// recomputes SettingName.
			ContractType = Filter.ContractType;

			switch (ContractType)
			{
				case 1:
					// Only the collection for the current type gets the new criteria; the other
					// keeps whatever it had before.
					LoanPaymentsItems.Where(filters);
					break;
				case 2:
					PurchasePaymentsItems.Where(filters);
					break;
			}

			// Command states and CountDesc both depend on the refreshed items, so they are updated
			// after the switch.
			RefreshCommandsState();
			OnPropertyChanged(() => CountDesc);
		}

		public int ContractType
		{
			get => _contractType;
			set
			{
				SetProperty(ref _contractType, value, () => ContractType);
				// Recomputed on every assignment, even when the type is unchanged; for example,
				// type 2 gives "PaymentsViewModel_2".
				SettingName = string.Format("{0}_{1}", GetType().Name, ContractType);
			}
		}

		public object SelectedItem
		{
			get => _selectedItem;
			set
			{
				SetProperty(ref _selectedItem, value, () => SelectedItem);
				// The selection feeds CanShowContractDetails, so commands are re-evaluated on
				// every change.
				RefreshCommandsState();
			}
		}

		public IVirtualizingCollection<PaymentView> LoanPaymentsItems
		{
			get
			{
				// Created on first read and reused afterwards, sorted by Date and then PaymentNo.
				// The summary lambda builds criteria from the filter as it is at call time.
				if (_loanPaymentsItems == null)
				{
					var dataLoader = _contractService.GetDataLoader(typeof(PaymentView));
					dataLoader.SetSort(new List<Order>() { Order.Asc("Date"), Order.Asc("PaymentNo") });
					_loanPaymentsItems = new VirtualizingCollection<PaymentView>(dataLoader,
						() => _contractService.GetPaymentsSummary(Filter.BuildCriterions()), 100);
				}
				return _loanPaymentsItems;
			}
		}

		public IVirtualizingCollection<PurchasePaymentView> PurchasePaymentsItems
		{
			get
			{
				if (_purchasePaymentsItems == null)
				{
					var dataLoader = _contractService.GetDataLoader(typeof(PurchasePaymentView));
					dataLoader.SetSort(new List<Order>() { Order.Asc("Date"), Order.Asc("PaymentNo") });
					_purchasePaymentsItems = new VirtualizingCollection<PurchasePaymentView>(dataLoader,
						() => _contractService.GetPurchasePaymentsSummary(Filter.BuildCriterions()), 100);
				}
				return _purchasePaymentsItems;
			}
		}

		public string CountDesc
		{
			get
			{
				var count = 0;
				switch (ContractType)
				{
					case 1:
						count = LoanPaymentsItems?.Count() ?? 0;
						break;
					case 2:
						count = PurchasePaymentsItems?.Count() ?? 0;
						break;
				}
				// Shows one less than the collection count, never below zero: 5 items give "Razem
				// pozycji: 4", and an empty list gives 0.
				return $"Razem pozycji: {Math.Max(0, count - 1)}";
			}
		}

		public string SettingName
		{
			get => _settingName;
			set
			{
				_settingName = value;
				OnPropertyChanged(() => SettingName);
			}
		}

		public bool CanPrint()
		{
			switch (ContractType)
			{
				case 1:
					// A null collection counts as empty, so printing stays disabled.
					return LoanPaymentsItems?.Any() ?? false;
				case 2:
					return PurchasePaymentsItems?.Any() ?? false;
				default:
					return false;
			}
		}

		public void OnPrint()
		{
			switch (ContractType)
			{
				case 1:
					// The callback reads the current items and the filter description when the
					// printout is generated.
					ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować listę spłat pożyczek?", viewer =>
					{
						var codes = new PaymentViewCodes().GetTableCodes(LoanPaymentsItems);
						viewer.AddTableCodes(codes, Filter.CriterionDescription)
							.Generate("Kasa - spłaty pożyczek");
					});
					break;
				case 2:
					ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować listę spłat umów kupna-sprzedaży?", viewer =>
					{
						var codes = new PurchasePaymentViewCodes().GetTableCodes(PurchasePaymentsItems);
						viewer.AddTableCodes(codes, Filter.CriterionDescription)
							.Generate("Kasa - spłaty kupna-sprzedaży");
					});
					break;
			}
		}

		public void OnPrintVat()
		{
			switch (ContractType)
			{
				case 1:
					// Uses the same table codes as OnPrint; only the question text and the report
					// name passed to Generate differ.
					ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować listę spłat pożyczek (VAT)?", viewer =>
					{
						var codes = new PaymentViewCodes().GetTableCodes(LoanPaymentsItems);
						viewer.AddTableCodes(codes, Filter.CriterionDescription)
							.Generate("Kasa - spłaty pożyczek vat");
					});
					break;
				case 2:
					ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować listę spłat umów kupna-sprzedaży (VAT)?", viewer =>
					{
						var codes = new PurchasePaymentViewCodes().GetTableCodes(PurchasePaymentsItems);
						viewer.AddTableCodes(codes, Filter.CriterionDescription)
							.Generate("Kasa - spłaty kupna-sprzedaży vat");
					});
					break;
			}
		}

		public void OnExport()
		{
			switch (ContractType)
			{
				case 1:
					// Both branches add the pawnshop symbol to the file name.
					DoExport("Kasa - spłaty pożyczek", Global.Pawnshop.Symbol);
					break;
				case 2:
					DoExport("Kasa - spłaty kupna-sprzedaży", Global.Pawnshop.Symbol);
					break;
			}
		}

		public bool CanShowContractDetails()
		{
			// The selection must also match the current type, or CurrentContractId is null.
			return SelectedItem != null && CurrentContractId.HasValue;
		}

		public void OnShowContractDetails()
		{
			// Calls .Value, so it relies on CanShowContractDetails having returned true.
			new ContractViewer().ShowContract(CurrentContractId.Value);
		}

		private int? CurrentContractId
		{
			get
			{
				var contractId = default(int?);

				switch (ContractType)
				{
					case 1:
						// "as" gives null when the selection is a row of the other type.
						contractId = (SelectedItem as PaymentView)?.IdContract;
						break;
					case 2:
						contractId = (SelectedItem as PurchasePaymentView)?.IdContract;
						break;
				}

				return contractId;
			}
		}

		public void DoExport(string name, string id)
		{
			try
			{
				// Example: with name "A" and id "X" this gives ExportsPath + "A - X.csv". An empty
				// id drops the " - X" part. No separator is added after ExportsPath.
				var filename = !string.IsNullOrEmpty(id) ? $"{Folders.ExportsPath}{name} - {id}.csv" : $"{Folders.ExportsPath}{name}.csv";

				// Declining returns before ExportPath is touched, so nothing is exported.
				if (!MessageBox.ShowQuestion("Czy na pewno chcesz wyeksportować wyświetlone dane?"))
				{
					return;
				}

				// Setting the path and then clearing it raises two notifications. Observers see
				// the path once, and the property does not keep it, so a later export to the same
				// file notifies again.
				ExportPath = filename;
				ExportPath = null;

				ExportMessageBox.ShowMessage($"Utworzono plik eksportu: {filename}", filename);
			}
			catch (Exception ex)
			{
				// Any exception in the dialogs or in the path-change handlers is shown as an error
				// box instead of propagating.
				MessageBox.ShowError("Błąd podczas generowania eksportu", ex);
			}
		}

		public string ExportPath
		{
			get => _exportPath;
			set
			{
				_exportPath = value;
				OnPropertyChanged(() => ExportPath);
			}
		}
	}
}
