/*
 * Drives a filterable, virtualized list of loan contracts. Rows are fetched page by page through a
 * data loader from the events service, and the selected contract's history is kept for a details
 * panel. The module's command bar is also built here. Most row commands follow the same path:
 * check personal-data access to the customer, check the contract status, fetch the full
 * LoanHistory, open a dialog view model, and refresh the list when the dialog returns true.
 * BuildItems must run before printing or exporting, because those reuse the filter and sort of
 * _contractLoader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Model;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Core.Services.Model.Security;
using Ellenia.Pawnshop.Gui.Helpers;
using Ellenia.Pawnshop.Gui.Model.Contracts;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Reports;
using Ellenia.Pawnshop.Gui.Model.Store;
using System.Windows.Input;
using Ellenia.Pawnshop.Gui.Properties;

namespace Ellenia.Pawnshop.Gui.Model
{
	public class LoansViewModel : FilteredListViewModel<LoansFilterModel, LoanView>
	{
		/// <summary>
		/// Typed IEventsService despite its name; it supplies the data loaders, loan histories,
		/// summaries, marking and deletion used throughout.
		/// </summary>
		private readonly IEventsService _contractService;
		private readonly IConfigurationService _configurationService;

		/// <summary>
		/// Created in BuildItems and shared by the list, the summary row, printing and the XML
		/// export, so its current filter and sort decide what all of them show.
		/// </summary>
		private IDataViewLoader _contractLoader;

		/// <summary>
		/// Snapshot of Filter taken at each RefreshItems; only the XML export reads it, so the
		/// export describes the criteria of the last refresh.
		/// </summary>
		private LoansFilterModel _filter;
		/// <summary>
		/// History of the selected contract; null when the selection is empty, is a row with Id 0,
		/// or details are switched off.
		/// </summary>
		private LoanHistory _loanHistory;
		/// <summary>
		/// Kept as an int because it is cast from Global.Settings.RegistryShowDetails; any non-zero
		/// value turns on history loading when the selection changes.
		/// </summary>
		private int _showDetails;

		public LoansViewModel()
		{
			_contractService = ServiceLocator.GetService<IEventsService>();
			_configurationService = ServiceLocator.GetService<IConfigurationService>();
		}

		#region Properties

		public LoanHistory LoanHistory
		{
			get { return _loanHistory; }
			set
			{
				SetProperty(ref _loanHistory, value, () => LoanHistory);
				// HasAdditionalInfo is derived from LoanHistory, so bindings need their own
				// notification after each set.
				OnPropertyChanged(() => HasAdditionalInfo);
			}
		}

		public int ShowDetails
		{
			get { return _showDetails; }
			set { SetProperty(ref _showDetails, value, () => ShowDetails); }
		}

		#endregion

		protected override void OnInitialize()
		{
			base.OnInitialize();
		}

		protected override void OnActivate()
		{
			// Reloaded from settings on every activation, before the base activation runs.
			ShowDetails = (int) Global.Settings.RegistryShowDetails;
			base.OnActivate();
		}

		#region ModulCommand

		protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
		{
			// IsContract enables the row commands and ContainsItems enables the list-wide print
			// and export. The trailing lambdas limit some actions by loan type; for example,
			// prolongation is offered unless the selected row is LoanType.Auto, and alienation
			// only for LoanType.Pawns. The three mark commands share Key.Space and differ only by
			// modifier (none, Control, Shift), each passing its own op to OnMarkContract.
			return mcBuilder
				.AddNewCommand(new DelegateCommand(() => OnAddNewContract()), Resources.CMD_CONTRACTS_ADD, Resources.CMD_CONTRACTS_ADD_TOOLTIP, "10", "add.png", Key.Insert)
				.AddNewGroup(Resources.CMD_CONTRACTS_DUPLICATE, Resources.CMD_CONTRACTS_DUPLICATE_TOOLTIP, "13", "duplicate.png", new[] {
					new ModuleCommand(new DelegateCommand(() => OnAddNewContract(duplicate: true), IsContract), Resources.CMD_CONTRACTS_DUPLICATE_1, "13", "duplicate.png"),
					new ModuleCommand(new DelegateCommand(() => OnAddNewContract(duplicate: false), IsContract), Resources.CMD_CONTRACTS_DUPLICATE_2, "13", "duplicate.png") })
				.AddNewCommand(new DelegateCommand(() => OnShowContractDetails(SelectedItem.Id), IsContract), Resources.CMD_CONTRACTS_SHOW, Resources.CMD_CONTRACTS_SHOW_TOOLTIP, null, "show.png", Key.Return)
				.AddNewGroup(Resources.CMD_CONTRACTS_ACTIONS, Resources.CMD_CONTRACTS_ACTIONS_TOOLTIP, null, "actions.png", new[] {
					new ModuleCommand(new DelegateCommand(() => OnAddPayment(1), IsContract), Resources.CMD_CONTRACT_PAY, "30", "pay.png", Key.F1),
					new ModuleCommand(new DelegateCommand(() => OnAddPayment(2), IsContract), Resources.CMD_CONTRACT_PROLONGATE, "30", "prolongate.png", Key.F2, () => SelectedItem?.Type != (int)LoanType.Auto),
					new ModuleCommand(new DelegateCommand(OnCharge, IsContract), Resources.CMD_CONTRACT_ADD_FIXED_COST, "62", "monit.png"),
					new ModuleCommand(new DelegateCommand(() => OnAddPayment(8), IsContract), Resources.CMD_CONTRACT_AGREEMENT, "30", "prolongate.png", Key.None, () => SelectedItem?.Type == (int)LoanType.BillOfExchange),
					new ModuleCommand(new DelegateCommand(OnAlienation, IsContract), Resources.CMD_CONTRACT_ALIENATION, "50", "pawns.png", Key.F3, () => SelectedItem?.Type == (int)LoanType.Pawns),
					new ModuleCommand(new DelegateCommand(OnAddRefund, IsContract), Resources.CMD_CONTRACT_SALE_REFUND, "54", "refund.png", Key.None, () => SelectedItem?.Type == (int)LoanType.Pawns),
					new ModuleCommand(new DelegateCommand(OnConfiscation, IsContract), Resources.CMD_CONTRACT_CONFISCATION, "53", "store_out.png", Key.None, () => SelectedItem?.Type == (int)LoanType.Pawns),
					new ModuleCommand(new DelegateCommand(OnContactNote, IsContract), Resources.CMD_CONTRACT_CONTACT_NOTE, "55", "note.png"),
					new ModuleCommand(new DelegateCommand(() => OnAddPayment(16), IsContract), Resources.CMD_CONTRACT_CANCEL, "22", "cancel.png", Key.F4),
				    new ModuleCommand(new DelegateCommand(OnPrintDetails, IsContract), Resources.CMD_CONTRACT_PRINT_DETAILS, "67", "print.png")
				 })
				.AddNewGroup(Resources.CMD_CONTRACTS_MARK, Resources.CMD_CONTRACTS_MARK_TOOLTIP, null, "mark.png", new[] {
					new ModuleCommand(new DelegateCommand(() => OnMarkContract(1), IsContract), Resources.CMD_CONTRACTS_MARK, null, "mark.png", Key.Space),
					new ModuleCommand(new DelegateCommand(() => OnMarkContract(2), IsContract), Resources.CMD_CONTRACTS_MARK, null, "mark3.png", Key.Space) { ModifierKeys = ModifierKeys.Control },
					new ModuleCommand(new DelegateCommand(() => OnMarkContract(3), IsContract), Resources.CMD_CONTRACTS_MARK, null, "mark2.png", Key.Space) { ModifierKeys = ModifierKeys.Shift } })
				.AddNewCommand(new DelegateCommand(OnAddSchedule, IsContract), Resources.CMD_CONTRACTS_SCHEDULE, Resources.CMD_CONTRACTS_SCHEDULE_TOOLTIP, "410", "schedule_add.png")
				.AddNewCommand(new DelegateCommand(OnDeleteContract, IsContract), Resources.CMD_CONTRACTS_DEL, Resources.CMD_CONTRACTS_DEL_TOOLTIP, "20;25", "delete.png", Key.Delete)
				.AddNewCommand(new DelegateCommand(OnPrintDocument, IsContract), Resources.CMD_CONTRACTS_PRINT3, Resources.CMD_CONTRACTS_PRINT3_TOOLTIP, "64", "print.png")
				.AddNewGroup(Resources.CMD_CONTRACTS_PRINT, Resources.CMD_CONTRACTS_PRINT_TOOLTIP, "64", "print.png", new[] {
					new ModuleCommand(new DelegateCommand(() => OnPrintRegistry(1), ContainsItems), Resources.CMD_CONTRACTS_PRINT1, "64", "print.png", Key.F5),
					new ModuleCommand(new DelegateCommand(() => OnPrintRegistry(2), ContainsItems), Resources.CMD_CONTRACTS_PRINT2, "64", "print.png", Key.F6) })
				.AddNewGroup(Resources.CMD_CONTRACTS_EXPORT, Resources.CMD_CONTRACTS_EXPORT_TOOLTIP, "66", "export.png", new[] {
					new ModuleCommand(new DelegateCommand(OnExportRegistry, ContainsItems), Resources.CMD_CONTRACTS_EXPORT_CSV, "66", "export.png", Key.F7),
					new ModuleCommand(new DelegateCommand(OnExportXml, ContainsItems), Resources.CMD_CONTRACTS_EXPORT_XML, "66", "export.png", Key.F8) })
				.ToList();
		}

		#endregion

		#region Contract

		protected override IList<LoanView> BuildItems()
		{
			// StatusBuilder is assigned through the type, so it is shared by every LoanView row;
			// it is rebuilt from OverdueDays each time the items are built.
			LoanView.StatusBuilder = new LoanStatusBuilder(Global.Settings.OverdueDays);
			_contractLoader = _contractService.GetDataLoader(typeof (LoanView));
			// DefaultContractSorting set to true gives newest contract numbers first (descending
			// ContractNo).
			_contractLoader.SetSort(Global.Settings.DefaultContractSorting ? Order.Desc("ContractNo") : Order.Asc("ContractNo"));
			// The summary lambda reads the loader's filter at call time, so totals follow whatever
			// filter is active when the summary is requested.
			return new VirtualizingCollection<LoanView>(_contractLoader, new VirtualizingCollection<LoanView>.Summary(() =>
			{
				var filter = _contractLoader.GetFilter();
				return _contractService.GetLoansSummary(filter);
			}), 100);
		}

		protected override void RefreshItems()
		{
			// Copied before the base reload so that _filter matches the criteria used for that
			// reload.
			_filter = Filter.Copy();
			base.RefreshItems();
		}

		protected override void OnSelectedItemChanged()
		{
			// Id 0 rows are not contracts (IsContract rejects them too). With ShowDetails at zero,
			// no history call is made.
			LoanHistory = SelectedItem != null && SelectedItem.Id != 0 && ShowDetails != 0 ? _contractService.GetLoanHistory(SelectedItem.Id) : null;
			base.OnSelectedItemChanged();
		}

		public void OnAddNewContract(bool? duplicate = null)
		{
			// A null duplicate creates a contract without a preselected customer; true and false
			// both reuse the selected row's customer, so only they need the access check.
			if (duplicate != null && !PersonalDataAccess.IsAuthorized(SelectedItem.IdCustomer))
			{
				MessageBox.ShowMessage(Core.Gui.Properties.Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
				return;
			}

			var model = new LoanAddViewModel();
			// null calls Show(); true calls ShowDuplicate with the selected contract's Id; false
			// calls Show with the selected customer's Id.
			if (duplicate == null ? model.Show() : (bool) duplicate ? model.ShowDuplicate(SelectedItem.Id) : model.Show(SelectedItem.IdCustomer))
			{
				// The new contract's Id is read from the dialog only after it returns true.
				if (Global.Settings.ShowContractDetailsAfterInsert)
					OnShowContractDetails(model.IdContract);
				else
					RefreshItems();
			}
		}

		private bool IsContract()
		{
			return IsSelectedItem() && SelectedItem.Id != 0;
		}

		public bool IsContractRow
		{
			// Same check as IsContract, exposed as a property for binding.
			get { return IsSelectedItem() && SelectedItem.Id != 0; }
		}

		public bool HasAdditionalInfo
		{
			// True only when a history is loaded and its loan has a non-empty description.
			get { return LoanHistory != null && !string.IsNullOrEmpty(LoanHistory.Loan.Description); }
		}

		public void OnShowContractDetails(int id)
		{
			new ContractViewer().ShowLoanContract(id);
		}

		private void OnAddPayment(int type)
		{
			if (VerifyLoanOperation(type))
			{
				// Fetched fresh rather than taken from LoanHistory, which is null when details are
				// hidden.
				var history = _contractService.GetLoanHistory(SelectedItem.Id);
				if (new LoanAddPaymentViewModel().Show(history, type))
					RefreshItems();
			}
		}

		// opłaty
		private void OnCharge()
		{
			// Checks run in order: personal-data access, archived status, taken-over statuses
			// (Alienated, Confiscated, Loss), then the presence of charges schemes.
			if (!PersonalDataAccess.IsAuthorized(SelectedItem.IdCustomer))
			{
				MessageBox.ShowMessage(Core.Gui.Properties.Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
				return;
			}

			if (SelectedItem.Status == ContractStatus.Archived)
			{
				MessageBox.ShowMessage("Umowa została spłacona. Operacja dodawania opłat jest niedostępna!", false);
				return;
			}

			if (SelectedItem.Status == ContractStatus.Alienated || SelectedItem.Status == ContractStatus.Confiscated ||
			    SelectedItem.Status == ContractStatus.Loss)
			{
				MessageBox.ShowMessage("Umowa została przewłaszczona. Operacja dodawania opłat jest niedostępna!", false);
				return;
			}

			var history = _contractService.GetLoanHistory(SelectedItem.Id);
			// Charges need at least one scheme configured for this company and for the subtype
			// that ChargesScheme.GetSubType derives from the loan type.
			if (_configurationService.GetChargesSchemes(Global.IdCompany, ChargesScheme.GetSubType(history.Loan.Type), false).Any())
			{
				if (new LoanAddChargeViewModel().Show(history))
					RefreshItems();
			}
			else
				MessageBox.ShowMessage("Nie można dodać opłaty. Brak zdefiniowanych schematów opłat w konfiguracji programu.", true);
		}

		private void OnAlienation()
		{
			if (!PersonalDataAccess.IsAuthorized(SelectedItem.IdCustomer))
			{
				MessageBox.ShowMessage(Core.Gui.Properties.Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
				return;
			}

			// Goods that are already taken over, or a contract that is archived, end the operation
			// before any history is loaded.
			if (SelectedItem.Status == ContractStatus.Alienated || SelectedItem.Status == ContractStatus.Confiscated ||
			    SelectedItem.Status == ContractStatus.Loss)
			{
				MessageBox.ShowMessage("Towary umowy zostały już przejęte. Operacja powtórnego przejęcia towarów jest niedostępna!", false);
				return;
			}

			if (SelectedItem.Status == ContractStatus.Archived)
			{
				MessageBox.ShowMessage("Umowa została spłacona. Operacja spłaty lub przedłużenia terminu splaty pożyczki jest niedostępna!", false);
				return;
			}

			var history = _contractService.GetLoanHistory(SelectedItem.Id);

			// Three tiers are checked in order. A loan that is not overdue needs role "49" plus a
			// confirmation. A NewRegulations loan for which IsOverDue(30) is false needs the same.
			// Otherwise, when OverdueDays is configured and the loan is not overdue by its first
			// key, only a confirmation is asked. Example: a loan 10 days past due without
			// NewRegulations, with a first key of 14, reaches the third tier and the question
			// shows 10 days.
			if (!history.Loan.IsOverDue())
			{
				if (!PrincipalHelper.Principal.IsInRole("49"))
				{
					MessageBox.ShowMessage("Umowa nie jest zaległa. Nie masz uprawnień do przejęcia towaru, dla umów bieżących!", false);
					return;
				}

				if (!MessageBox.ShowQuestion("Umowa nie jest zaległa. Nie powinno się przejmować towarów z umów, dla których nie minął termin spłaty. Czy na pewno chcesz dokonać przejęcia towaru?", true))
					return;
			}
			else if (history.Loan.NewRegulations && !history.Loan.IsOverDue(30))
			{
				if (!PrincipalHelper.Principal.IsInRole("49"))
				{
					MessageBox.ShowMessage("Nie upłynął okres 30 dni od terminu spłaty pożyczki. Nie masz uprawnień do przejęcia towaru przed upływem tego terminu.", false);
					return;
				}

				if (!MessageBox.ShowQuestion("Nie upłynął okres 30 dni od terminu spłaty pożyczki. Nie powinno się przejmować towarów przed upływem tego terminu. Czy na pewno chcesz dokonać przejęcia towaru?", true))
					return;
			}
			else if (Global.Settings.OverdueDays.Any() && !history.Loan.IsOverDue(Global.Settings.OverdueDays.Keys.First()))
			{
				// Whole days from DueDate to today, shown only in the question.
				var days = (DateTime.Today - history.Loan.DueDate).Days;
				if (!MessageBox.ShowQuestion(string.Format("Upłyneło {0} dni od terminu spłaty pożyczki. Czy chcesz dokonać przejęcia towaru?", days), false))
					return;
			}

			if (new LoanAddAlienationViewModel().Show(history))
				RefreshItems();
		}

		private void OnAddRefund()
		{
			if (!PersonalDataAccess.IsAuthorized(SelectedItem.IdCustomer))
			{
				MessageBox.ShowMessage(Core.Gui.Properties.Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
				return;
			}

			var history = _contractService.GetLoanHistory(SelectedItem.Id);
			// A refund needs some sale, which means a non-zero gross sale total in the history's
			// state.
			if(history.State.Sale.Total(AmountType.Gross) == 0)
			{
				MessageBox.ShowMessage("Żaden przedmiot umowy nie został sprzedany. Operacja rozliczenia sprzedaży jest niedostępna!", false);
				return;
			}

			if (new LoanAddRefundViewModel().Show(history))
				RefreshItems();
		}

		private void OnConfiscation()
		{
			if (!PersonalDataAccess.IsAuthorized(SelectedItem.IdCustomer))
			{
				MessageBox.ShowMessage(Core.Gui.Properties.Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
				return;
			}

			// Only contracts whose goods were taken over (Alienated) can go on to confiscation.
			if (SelectedItem.Status != ContractStatus.Alienated)
			{
				MessageBox.ShowMessage("Towar umowy nie został już przejęty. Operacja konfiskaty towaru jest niedostępna!", false);
				return;
			}

			if (SelectedItem.Status == ContractStatus.Archived)
			{
				MessageBox.ShowMessage("Umowa została spłacona. Operacja konfiskaty towaru jest niedostępna!", false);
				return;
			}

			var history = _contractService.GetLoanHistory(SelectedItem.Id);

			// At least one thing must still have Store status, or there is nothing to remove.
			if (history.Loan.Things.All(x => x.Status != ThingStatus.Store))
			{
				MessageBox.ShowMessage("Na magazynie nie ma dostępnego towaru z tej umowy!", false);
				return;
			}

			if (new RemoveThingViewModel(OperationType.Confiscation).Show(history))
				RefreshItems();
		}

		private bool VerifyLoanOperation(int operation)
		{
			// Shows a message and returns false on each refusal; callers open their dialog only on
			// true.
			if (!PersonalDataAccess.IsAuthorized(SelectedItem.IdCustomer))
			{
				MessageBox.ShowMessage(Core.Gui.Properties.Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
				return false;
			}

			if (SelectedItem.Status == ContractStatus.Archived)
			{
				// On an archived contract, operation 1 is still allowed after a confirmation,
				// unless the loan is LoanType.Auto; every other operation code is refused
				// outright.
				if (operation != 1 || SelectedItem?.Type == (int)LoanType.Auto)
				{
					MessageBox.ShowMessage("Umowa została spłacona. Operacja spłaty lub przedłużenia terminu spłaty pożyczki jest niedostępna!", false);
					return false;
				}

				if (!MessageBox.ShowQuestion("Umowa została spłacona. Czy chcesz mimo to dokonać korekty wpłat klienta?", false))
					return false;
			}

			// Checked after the archived case, so an archived contract that passed the
			// confirmation still has to clear this check.
			if (SelectedItem.Status == ContractStatus.Alienated || SelectedItem.Status == ContractStatus.Confiscated ||
			    SelectedItem.Status == ContractStatus.Loss)
			{
				MessageBox.ShowMessage("Towar umowy został przejęty. Operacja spłaty lub przedłużenia terminu spłaty pożyczki jest niedostępna!", false);
				return false;
			}
			return true;
		}

		private void OnContactNote()
		{
			if (!PersonalDataAccess.IsAuthorized(SelectedItem.IdCustomer))
			{
				MessageBox.ShowMessage(Core.Gui.Properties.Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
				return;
			}

			var history = _contractService.GetLoanHistory(SelectedItem.Id);
			if (new ContractAddContactViewModel().Show(history))
				RefreshItems();
		}

		public void OnDeleteContract()
		{
			try
			{
				if (!PersonalDataAccess.IsAuthorized(SelectedItem.IdCustomer))
				{
					MessageBox.ShowMessage(Core.Gui.Properties.Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
					return;
				}

				// The history holds every event in Id order, so its last one is the contract's last event.
				var events = _contractService.GetLoanHistory(SelectedItem.Id).Events;
				// Last() throws on an empty event list; that exception reaches the catch below and
				// is shown as a deletion error.
				var lastEvent = events.Last();
				// The latest Sale among the events, if any; its invoice number is quoted in the
				// refusal.
				var sale = events.OfType<Sale>().LastOrDefault();

				// A loan with a sale among its events cannot be deleted until its sales document is
				// removed from the sales register.
				if (sale != null)
				{
					var invoice = sale.Invoice;
					MessageBox.ShowMessage(string.Format("Uwaga! Z pożyczką związany jest dokument sprzedaży o numerze: \n'{0}'\n\nJeśli chcesz usunąć pożyczkę musisz wcześniej usunąć ten dokument z rejestru sprzedaży.", invoice.InvoiceNo), false);
					return;
				}

				// A user with role "25" but without role "20" may delete only the contract the
				// service reports as the company's last by number.
				if (PrincipalHelper.Principal.IsInRole("25") && !PrincipalHelper.Principal.IsInRole("20") &&
				    !_contractService.IsLastLoanContract(SelectedItem.ContractNo, Global.IdCompany))
				{
					MessageBox.ShowMessage("Uwaga! Posiadasz uprawnienia pozwalające na usunięcie wyłącznie ostatniej umowy pożyczki.", true);
					return;
				}

				bool paymentType = false;

				// Only the last event is inspected: if it is a Payment with a fiscal receipt
				// number, the confirmation gains a line saying linked fiscal receipts are not
				// withdrawn.
				if (lastEvent is Payment)
				{
					paymentType = !string.IsNullOrEmpty((lastEvent as Payment).FiscalReceiptNo);
				}

				if (MessageBox.ShowQuestion(
					string.Format("Usuwasz umowę pożyczki {0}." +
								  "\n\nOperacja ta związana jest z usunięciem wszystkich danych związanych z umową. Spowoduje zmianę rejestrów spłat i stanu kasy." +
								  "{1}" +
								  "\n\n Czy na pewno chcesz kontynuować?", SelectedItem.ContractNo,
						paymentType ? "\n\nUsunięcie umowy, nie spowoduje wycofania powiązanych z nią paragonów fiskalnych." : ""), true, true))
				{
					// Deletion is recorded under the current identity name. The warning says
					// registers and cash state change, so the list and the main window balance are
					// both refreshed afterwards.
					_contractService.DeleteContract(SelectedItem.Id, PrincipalHelper.Identity.Name);

					RefreshItems();
					MainWindowModel.Current.RefreshBalance();
				}
			}
			catch (Exception e)
			{
				// Any exception from the checks, the service call or the refreshes ends up here as
				// one error message.
				MessageBox.ShowError("Błąd podczas usuwania umowy", e);
			}
		}

		private void OnMarkContract(int op = 0)
		{
			// The row's mark is changed first and its resulting Mark is then stored, so the saved
			// value matches what the row shows.
			this.SelectedItem.InvertMark(op);
			_contractService.MarkContract(this.SelectedItem.Id, this.SelectedItem.Mark);
		}

		private void OnAddSchedule()
		{
			// Also callable without a guarded selection, so it returns quietly when nothing is
			// selected.
			if (SelectedItem == null)
				return;

			// Both values are null-safe, so a row without a contract number still opens the dialog
			// with empty values.
			var model = new ScheduleUpdateViewModel()
				{
					ContractNo = SelectedItem.ContractNo?.ToShortString(),
					Prefix = SelectedItem.ContractNo?.Prefix
				};

			// The dialog's result is ignored and the list is not refreshed.
			model.Show();
		} 
		#endregion

		#region PrintLoanData

		public void OnPrintRegistry(int op)
		{
			// op 1 selects the contract-register wording and title; any other value selects the
			// register of granted loans. Data is gathered inside the callback passed to
			// DoPrintout.
			ReportViewer.DoPrintout(string.Format("Czy na pewno chcesz wydrukować {0} pożyczek?", op == 1 ? "rejestr umów" : "ewidencję udzielonych"),
				viewer =>
				{
					var data = GetPrintViewData();
					viewer
							.AddTableCodes(new LoanViewCodes().GetTableCodes(data), Filter.CriterionDescription)
							.Generate(op == 1 ? "Rejestr umów - umowy pożyczek" : "Rejestr umów - ewidencja pożyczek");
				});
		}

		public void OnExportRegistry()
		{
			DoExport("Rejestr umów - umowy pożyczek");
		}

		private IList<LoanPrintView> GetPrintViewData()
		{
			// A separate loader for LoanPrintView, given the list loader's filter and sort, so the
			// printout matches the on-screen list.
			var report = _contractService.GetDataLoader(typeof (LoanPrintView));
			var filter = _contractLoader.GetFilter();
			report.SetFilter(filter);
			report.SetSort(_contractLoader.GetSort());

			// Shared static builder, set again here for print rows from the current OverdueDays.
			LoanPrintView.StatusBuilder = new LoanStatusBuilder(Global.Settings.OverdueDays);
			var data = report.GetDataItems<LoanPrintView>();
			LoanPrintView summary = _contractService.GetLoansPrintSummary(filter);
			// The totals row is appended as the last element; for 3 matching loans the list holds
			// 4 items, the fourth being the summary.
			data.Add(summary);

			return data;
		}

		public void OnExportXml()
		{
			DoExport("Rejestr umów - umowy pożyczek", ".xml", (file, xslt) =>
			{
				// Loads every row matching the list loader's filter, then one GetLoanHistory call
				// per row. Select is lazy, so histories are fetched only as the sequence is
				// enumerated.
				var history = _contractLoader.GetDataItems<LoanView>().Select(x => _contractService.GetLoanHistory(x.Id));
				new LoansSerializer().Serialize(history, _filter).Export(file, xslt);
			});
		}

		#endregion

		private void OnPrintDocument()
		{
			// Same personal-data access check as the row actions, done before the document is
			// shown.
			if (!PersonalDataAccess.IsAuthorized(SelectedItem.IdCustomer))
			{
				MessageBox.ShowMessage(Core.Gui.Properties.Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
				return;
			}

			new ContractViewer().ShowDocument(SelectedItem.Id, 1);
		}

		protected void OnPrintDetails()
		{
			// Reuses LoanHistory when it already belongs to the selection. When LoanHistory is
			// null, the null-conditional yields null, the comparison is true, and a history is
			// loaded. Loading sets the property, so the details panel and HasAdditionalInfo update
			// too.
			if (SelectedItem != null && SelectedItem.Id != LoanHistory?.Contract.Id)
				LoanHistory = _contractService.GetLoanHistory(SelectedItem.Id);

			ReportViewer.DoPrintout(null,
				viewer => viewer
					.AddPlainCodes(new LoanCodes(Global.Settings).GetItemCodes(LoanHistory))
					.AddTableCodes(new EventCodes().GetTableCodes(LoanHistory.Events))
					.AddTableCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions).GetTableCodes(LoanHistory.Contract.Things))
					.Generate("Umowy - historia umowy pożyczki"));
		}

		internal void FilterByDueDate(string filter)
		{
			// Resets the filter, then sets both bounds to the single parsed day and applies it.
			// DateTime.Parse uses the current culture and throws on text it cannot parse.
			OnResetFilter();
			Filter.PeriodType = (int) PeriodType.DueDate;
			Filter.ToDate = Filter.FromDate = DateTime.Parse(filter);
			OnApplyFilter();
		}

		internal void FilterByRefundDate(string filter)
		{
			OnResetFilter();
			// Same steps as FilterByDueDate, using the refund-date period type.
			Filter.PeriodType = (int)PeriodType.FromRefundDate;
			Filter.ToDate = Filter.FromDate = DateTime.Parse(filter);
			OnApplyFilter();
		}
	}
}
