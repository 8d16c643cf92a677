/*
 * Looks up a pawn loan contract by number prefix and number, shows its history with derived labels
 * and status, and opens dialogs for operations on it. Editing NumberPrefix or ContractNo schedules
 * SetContractId after a 500 ms delay. SetContractId resolves ContractId through the events service
 * and calls RefreshData. RefreshData reloads LoanHistory, whose setter raises notifications for
 * the dependent labels, then recomputes the other-contracts summary, writes back the normalized
 * number and re-evaluates command availability. Most operation handlers check personal-data
 * authorization for the current Customer, open a dialog, and call RefreshData when the dialog
 * returns true. LoanHistory is the shared state; most handlers read it without a null check and
 * rely on their commands being gated by IsContract.
 */
namespace Ellenia.Pawnshop.Gui.Model
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Input;
	using Core.Gui;
	using Core.Gui.Helpers;
	using Core.Gui.Model;
	using Core.Gui.Model.Base;
	using Core.Gui.Model.Customers;
	using Core.Gui.Reports;
	using Core.Service.Model.Reports;
	using Core.Services.Model;
	using Core.Services.Model.Customers;
	using Core.Services.Model.Security;
	using Gui.Helpers;
	using Gui.Model.Contracts;
	using Gui.Model.Store;
	using Gui.Properties;
	using Pawnshop.Services.Model;
	using Pawnshop.Services.Model.Config;
	using Pawnshop.Services.Model.Contracts;
	using Pawnshop.Services.Model.Events;
	using Pawnshop.Services.Model.Reports;
	using Pawnshop.Services.Model.Store;
	using MessageBox = Core.Gui.Model.Base.MessageBox;

	/// <summary>
	/// Plugs into the module framework through the OnInitialize, OnActivate, BuildCommands and
	/// RefreshCommandsState overrides, so the module host decides when each runs.
	/// </summary>
	public class LoanDetailsViewModel : ModuleViewModel
	{
		/// <summary>
		/// Typed as IEventsService despite its name; it serves contract id lookups, loan history
		/// loads, plenipotentiary and annotation updates, and deletions.
		/// </summary>
		readonly IEventsService _contractService;
		readonly ICoreCustomerService _customerService;
		readonly IConfigurationService _configurationService;
		/// <summary>
		/// The backing fields for the number are written directly by RefreshData and OnActivate,
		/// which bypasses the setters and their delayed lookup.
		/// </summary>
		string _numberPrefix;
		string _contractNo;
		LoanHistory _loanHistory;
		IList<AdditionalInfo> _additionalInfo;
		/// <summary>
		/// Holds the integer cast of the loaded loan's Type, or 0 with no loan; the visibility
		/// predicates in BuildCommands compare against it.
		/// </summary>
		int _loanType;
		Event _selectedEvent;
		bool _secondCustomer;
		/// <summary>
		/// Set by SetOthersContractInfo to 3, 2 or 0.
		/// </summary>
		int _othersContractState;
		string _othersContractInfo;

		public LoanDetailsViewModel()
		{
			// Services are resolved once here and kept for the lifetime of the view model.
			_contractService = ServiceLocator.GetService<IEventsService>();
			_customerService = ServiceLocator.GetService<ICoreCustomerService>();
			_configurationService = ServiceLocator.GetService<IConfigurationService>();
			ShowMoreContractsCommand = new DelegateCommand(OnShowMoreContracts, IsContract);
			ShowContractStateCommand = new DelegateCommand(OnShowContractState, IsContract);
			// Each can-execute predicate is re-run when RefreshCommandsState raises it, so role
			// checks reflect the principal at that moment.
			EditCustomerDataCommand = new DelegateCommand(OnEditCustomerData, () => IsContract() && PrincipalHelper.Principal.IsInRole("110"));
			// Enabled only while a contract is loaded and access to its customer's personal data
			// is not yet authorized.
			AuthorizeDataAccessCommand = new DelegateCommand(OnAuthorizeDataAccess, () => IsContract() && !AuthorizeDataAccess);
			EditPlenipotentiaryCommand = new DelegateCommand(OnEditPlenipotentiary, () => IsContract() && PrincipalHelper.Principal.IsInRole("110"));
			AnnotationsCommand = new DelegateCommand(OnAnnotations, () => IsContract() && PrincipalHelper.Principal.IsInRole("60"));
			PrevContractCommand = new DelegateCommand(OnPrevContract, CanPrevContract);
			NextContractCommand = new DelegateCommand(OnNextContract, CanNextContract);
		}

		/// <summary>
		/// With no loan or customer loaded, the id falls back to 0. No change notification is
		/// raised for this property except after OnAuthorizeDataAccess succeeds.
		/// </summary>
		public bool AuthorizeDataAccess
		{
			get { return PersonalDataAccess.IsAuthorized(Customer?.Id ?? 0); }
		}

		/// <summary>
		/// Static and evaluated on each read against the current principal, with no change
		/// notification.
		/// </summary>
		public static Visibility ShowThingDetailsVisibility
		{
			get { return PrincipalHelper.Principal.IsInRole("225") ? Visibility.Visible : Visibility.Collapsed; }
		}

		public static Visibility ShowThingLabelVisibility
		{
			get { return PrincipalHelper.Principal.IsInRole("243") ? Visibility.Visible : Visibility.Collapsed; }
		}

		public string NumberPrefix
		{
			get { return _numberPrefix; }
			set
			{
				SetProperty(ref _numberPrefix, value, () => NumberPrefix);
				// The lookup is deferred for 500 ms instead of running inline, so the setter
				// returns before any service call is made.
				ActionExtensions.StartWithDelay(SetContractId, 500);
			}
		}

		public string ContractNo
		{
			get { return _contractNo; }
			set
			{
				// The number is trimmed before it is stored, so " 123 " is kept as "123".
				SetProperty(ref _contractNo, value?.Trim(), () => ContractNo);
				ActionExtensions.StartWithDelay(SetContractId, 500);
			}
		}

		/// <summary>
		/// Null means nothing is selected. It is written by SetContractId, FilterById, OnActivate
		/// and the add handlers, and read only by RefreshData.
		/// </summary>
		int? ContractId { get; set; }

		public LoanHistory LoanHistory
		{
			get { return _loanHistory; }
			set
			{
				// Every computed property that reads LoanHistory must be notified here or in
				// RefreshData (PaymentsByForms and Customer are raised there); a new dependent
				// property left out of both will not update its bindings.
				SetProperty(ref _loanHistory, value, () => LoanHistory);
				OnPropertyChanged(() => StatusDesc);
				OnPropertyChanged(() => StatusId);
				OnPropertyChanged(() => LeftDaysDesc);
				OnPropertyChanged(() => CurrentDaysDesc);
				OnPropertyChanged(() => InitialFeeRateLabel);
				OnPropertyChanged(() => InterestRateLabel);
				OnPropertyChanged(() => ChargesRateLabel);
				OnPropertyChanged(() => SecondCustomerVisible);
				OnPropertyChanged(() => CanPrintLabel);
				OnPropertyChanged(() => OtherCostsLabel);
				OnPropertyChanged(() => OtherCostsLabelTooltip);
				OnPropertyChanged(() => ShowSaleData);

				if (value != null)
				{
					// AdditionalInfo is rebuilt as a one-element list holding the loan description
					// and the history's modification time.
					AdditionalInfo = new List<AdditionalInfo> { new AdditionalInfo { Description = value.Loan.Description, Modified = value.Modified } };
					// The enum is stored as an int, and the value is reset to 0 when the loan is
					// cleared, so type-dependent commands are hidden with no loan.
					LoanType = (int)value.Loan.Type;
				}
				else
				{
					AdditionalInfo = null;
					LoanType = 0;
				}
			}
		}

		public IList<ThingCategory> ThingsCategories
		{
			get { return Global.ThingCategories; }
		}

		public IList<AdditionalInfo> AdditionalInfo
		{
			get { return _additionalInfo; }
			set { SetProperty(ref _additionalInfo, value, () => AdditionalInfo); }
		}

		public string InitialFeeRateLabel
		{
			get
			{
				// A rate suffix is appended only when InitialFeeType is 0; a rate of 2.5 gives the
				// fee label followed by "(2.50%)".
				return LoanHistory != null && LoanHistory.Loan.InitialFeeType == 0
					? $"{Resources.CONTRACT_LOAN_INITIAL_FEE} ({LoanHistory.Loan.InitialFeeRate:N2}%)"
					: Resources.CONTRACT_LOAN_INITIAL_FEE;
			}
		}

		public string InterestRateLabel
		{
			// N5 shows five decimals, so a rate of 0.1 renders as "(0.10000%)".
			get { return LoanHistory != null ? $"{Resources.CONTRACT_LOAN_INTEREST} ({LoanHistory.Loan.InterestRate:N5}%)" : Resources.CONTRACT_LOAN_INTEREST; }
		}

		public string ChargesRateLabel
		{
			get
			{
				if (LoanHistory != null)
				{
					// Percentage and PercentagePerMonth show four decimals with "%", Amount shows
					// two decimals with "zł", and any other type falls through to the bare label.
					switch (LoanHistory.Loan.ChargesType)
					{
						case ChargesType.Percentage: return $"{Resources.CONTRACT_LOAN_CHARGES} ({LoanHistory.Loan.ChargesRate:N4}%)";
						case ChargesType.Amount: return $"{Resources.CONTRACT_LOAN_CHARGES} ({LoanHistory.Loan.ChargesRate:N2}zł)";
						case ChargesType.PercentagePerMonth: return $"{Resources.CONTRACT_LOAN_CHARGES} ({LoanHistory.Loan.ChargesRate:N4}%)";
					}
				}

				return Resources.CONTRACT_LOAN_CHARGES;
			}
		}

		public string OtherCostsLabel
		{
			// With no loan, the null-conditional plus ?? false selects the other-charges label.
			get { return LoanHistory?.Loan.NewRegulations ?? false ? Resources.CONTRACT_LOAN_LATE_PAYMENT_FEE : Resources.CONTRACT_LOAN_OTHER_CHARGES; }
		}

		public string OtherCostsLabelTooltip
		{
			get { return LoanHistory?.Loan.NewRegulations ?? false ? Resources.CONTRACT_LOAN_LATE_PAYMENT_FEE_TOOLTIP : Resources.CONTRACT_LOAN_OTHER_CHARGES_TOOLTIP; }
		}

		public int LoanType
		{
			get { return _loanType; }
			set { SetProperty(ref _loanType, value, () => LoanType); }
		}

		public Event SelectedEvent
		{
			get { return _selectedEvent; }
			set { SetProperty(ref _selectedEvent, value, () => SelectedEvent); }
		}

		/// <summary>
		/// Only the id is stored; nothing loads until RefreshData runs, for example from
		/// OnActivate.
		/// </summary>
		public void FilterById(int contractId)
		{
			ContractId = contractId;
		}

		public int StatusId
		{
			// Returns the key of the status pair computed against Global.Settings.OverdueDays, or
			// 0 with no loan; StatusDesc computes the same pair again for its value.
			get { return LoanHistory?.Loan.GetLoanStatusDesc(Global.Settings.OverdueDays).Key ?? 0; }
		}

		public string StatusDesc
		{
			get { return LoanHistory?.Loan.GetLoanStatusDesc(Global.Settings.OverdueDays).Value; }
		}

		public string CurrentDaysDesc
		{
			// The explicit == true comparison maps a null LoanHistory to the "lasted" label.
			get { return LoanHistory?.Loan.IsCurrentOrOverdue == true ? Resources.CONTRACT_LOAN_LASTS : Resources.CONTRACT_LOAN_LASTED; }
		}

		public string LeftDaysDesc
		{
			// For a current or overdue loan, the overdue test uses a 30-day threshold under
			// NewRegulations and 0 otherwise. A finished loan whose StatusDate precedes TermDate
			// gets the before-due label. Every other case, including no loan, falls to the
			// after-due label.
			get
			{
				if (LoanHistory != null)
				{
					if (LoanHistory.Loan.IsCurrentOrOverdue)
					{
						return LoanHistory.Loan.IsOverDue(NewRegulations ? 30 : 0) ? Resources.CONTRACT_LOAN_AFTER_DUE : Resources.CONTRACT_LOAN_REMAINS;
					}
					else if (LoanHistory.Loan.StatusDate < LoanHistory.Loan.TermDate)
					{
						return Resources.CONTRACT_LOAN_BEFORE_DUE;
					}
				}

				return Resources.CONTRACT_LOAN_AFTER_DUE;
			}
		}

		public string PaymentsByForms
		{
			get
			{
				if (LoanHistory == null)
				{
					return null;
				}

				// The inner join drops any payment whose PaymentForm key is missing from
				// PaymentFormsWithSpecial. Payments are grouped by form name and their TotalGross
				// is summed, so two payments of 100 and 50 in one form give "form: 150.00 zł". The
				// query is deferred and enumerated by both Any and Join.
				var payments = (from p in LoanHistory.Events.OfType<Payment>()
								join f in PaymentForm.PaymentFormsWithSpecial
								on p.PaymentForm equals f.Key
								select new { Gross = p.TotalGross, Form = f.Value }).GroupBy(x => x.Form).Select(x => $"{x.Key}: {x.Sum(y => y.Gross):N2} zł");

				// "Brak spłat" is returned when no payments match; a null return means no loan is
				// loaded.
				return payments.Any() ? string.Join(Environment.NewLine, payments) : "Brak spłat";
			}
		}

		public Customer Customer
		{
			// The second borrower is chosen when SecondCustomer is set, and the result always
			// passes through PersonalDataAccess.AuthorizedAccess on every read. Customer is
			// recomputed on each read rather than cached.
			get { return LoanHistory != null ? PersonalDataAccess.AuthorizedAccess(SecondCustomer ? LoanHistory.Loan.Customer2 : LoanHistory.Loan.Customer) : null; }
		}

		public bool SecondCustomer
		{
			get { return _secondCustomer; }
			set
			{
				SetProperty(ref _secondCustomer, value, () => SecondCustomer);
				// Customer is computed from this flag, so it needs its own notification.
				OnPropertyChanged(() => Customer);
			}
		}

		public bool SecondCustomerVisible
		{
			get { return LoanHistory != null && LoanHistory.Loan.Customer2 != null; }
		}

		public bool CanPrintLabel
		{
			get { return LoanHistory != null; }
		}

		public IList<ContextMenuButonItem> PrintLabelCommands
		{
			get
			{
				// A new list is built on every read; each item calls OnPrintLabel with one of the
				// three label modes.
				return new List<ContextMenuButonItem>
				{
					new ContextMenuButonItem("Etykieta zbiorcza dla wszystkich towarów", () => OnPrintLabel(PrintContractLabel.PrintContractSummary)),
					new ContextMenuButonItem("Etykieta osobna dla każdego towaru (etykieta umowy)", () => OnPrintLabel(PrintContractLabel.PrintContractSeparate)),
					new ContextMenuButonItem("Etykieta osobna dla każdego towaru (etykieta towaru)", () => OnPrintLabel(PrintContractLabel.PrintThingSeparate))
				};
			}
		}

		public int OthersContractState
		{
			get { return _othersContractState; }
			set { SetProperty(ref _othersContractState, value, () => OthersContractState); }
		}

		public string OthersContractInfo
		{
			get { return _othersContractInfo; }
			set { SetProperty(ref _othersContractInfo, value, () => OthersContractInfo); }
		}

		public bool ShowSaleData
		{
			// True only for NewRegulations loans whose status is Saled, Sold or Settled.
			get { return LoanHistory != null && NewRegulations && (LoanHistory.Loan.Status == ContractStatus.Saled || LoanHistory.Loan.Status == ContractStatus.Sold || LoanHistory.Loan.Status == ContractStatus.Settled); }
		}

		public bool SaleNetValue
		{
			get { return Global.Settings.CalculateSurplusFromSaleNet == AmountType.Net; }
		}

		public bool NewRegulations
		{
			get { return LoanHistory != null && LoanHistory.Loan.NewRegulations; }
		}

		/// <summary>
		/// Runs under a wait cursor. A lookup happens only with a non-empty prefix and a ContractNo
		/// that Number.IsValidNumber accepts; otherwise the id is cleared. RefreshData runs either
		/// way, so an invalid number empties the view.
		/// </summary>
		void SetContractId()
		{
			using (new OverrideCursor(Cursors.Wait))
			{
				if (!string.IsNullOrEmpty(NumberPrefix) && ContractNo != null && Number.IsValidNumber(ContractNo))
				{
					// The lookup is scoped to the current company (Global.IdCompany).
					ContractId = _contractService.GetContractId(new Number(ContractNo, NumberPrefix), Global.IdCompany);
				}
				else
				{
					ContractId = null;
				}

				RefreshData();
			}
		}

		bool IsContract()
		{
			return LoanHistory != null;
		}

		/// <summary>
		/// LoanHistory must be assigned before SetOthersContractInfo, which reads Customer and the
		/// loan id from it.
		/// </summary>
		void RefreshData()
		{
			LoanHistory = ContractId.HasValue ? _contractService.GetLoanHistory(ContractId.Value) : null;
			SetOthersContractInfo();

			if (LoanHistory != null)
			{
				// The backing fields are set instead of the properties so that the normalized
				// number appears without scheduling another delayed SetContractId.
				SetProperty(ref _contractNo, LoanHistory.Loan.ContractNo.ToShortString(), () => ContractNo);
				SetProperty(ref _numberPrefix, LoanHistory.Loan.ContractNo.Prefix, () => NumberPrefix);
			}

			// These two properties are not raised by the LoanHistory setter, so they are raised
			// here.
			OnPropertyChanged(() => PaymentsByForms);
			OnPropertyChanged(() => Customer);
			RefreshCommandsState();
		}

		protected override void OnActivate()
		{
			// Resetuj wyszukiwanie w przypadku gdy oddział został zmieniony (szukana umowa może należeć do innego oddziału)
			if (LoanHistory != null && Global.IdCompany != LoanHistory.Loan.IdCompany)
			{
				// The field is cleared directly so no delayed lookup is scheduled; with ContractId
				// null, the RefreshData call below sets LoanHistory to null.
				ContractId = null;
				_contractNo = null;
				OnPropertyChanged(() => ContractNo);
			}

			RefreshData();
			base.OnActivate();
		}

		protected override void OnInitialize()
		{
			// The default scheme's prefix is assigned through the property, which schedules a
			// delayed SetContractId; while ContractNo is still null that lookup clears the id and
			// refreshes.
			var defaultLoanScheme = _configurationService.GetDefaultLoanScheme(Global.IdCompany);
			if (defaultLoanScheme != null)
			{
				NumberPrefix = defaultLoanScheme.NumberPrefix;
			}

			LoanType = 0;
			base.OnInitialize();
		}

		/// <summary>
		/// Builds the toolbar. Apart from "add new contract", each delegate is enabled only through
		/// IsContract. The trailing lambdas depend on LoanType and NewRegulations and are passed to
		/// the builder alongside the delegate. The operation codes 1, 2 and 8 are forwarded to
		/// OnAddNewEvent unchanged. The string arguments are passed through to the builder as
		/// given.
		/// </summary>
		protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
		{
			return mcBuilder
				.AddNewCommand(new DelegateCommand(() => OnAddNewContract()), Resources.CMD_CONTRACTS_ADD, Resources.CMD_CONTRACTS_ADD_TOOLTIP, "10", "add.png", Key.Insert)
				.AddNewGroup(Resources.CMD_CONTRACTS_DUPLICATE, Resources.CMD_CONTRACTS_DUPLICATE_TOOLTIP, "13", "duplicate.png",
					new[]
					{
						new ModuleCommand(new DelegateCommand(() => OnAddNewContract(true), IsContract), Resources.CMD_CONTRACTS_DUPLICATE_1, "13", "duplicate.png"),
						new ModuleCommand(new DelegateCommand(() => OnAddNewContract(false), IsContract), Resources.CMD_CONTRACTS_DUPLICATE_2, "13", "duplicate.png")
					},
					new DelegateCommand(() => { }, IsContract))
				.AddNewCommand(new DelegateCommand(() => OnAddNewEvent(1), IsContract), Resources.CMD_CONTRACT_PAY, Resources.CMD_CONTRACT_PAY_TOOLTIP, "30", "pay.png")
				.AddNewCommand(new DelegateCommand(() => OnAddNewEvent(2), IsContract), Resources.CMD_CONTRACT_PROLONGATE, Resources.CMD_CONTRACT_PROLONGATE_TOOLTIP, "30", "prolongate.png", Key.None, () => LoanType != 4)
				.AddNewCommand(new DelegateCommand(OnAddCharge, IsContract), Resources.CMD_CONTRACT_ADD_FIXED_COST, Resources.CMD_CONTRACT_ADD_FIXED_COST_TOOLTIP, "62", "monit.png", Key.None, () => !(LoanHistory?.Loan.NewRegulations ?? false))
				.AddNewCommand(new DelegateCommand(() => OnAddNewEvent(8), IsContract), Resources.CMD_CONTRACT_AGREEMENT, Resources.CMD_CONTRACT_AGREEMENT_TOOLTIP, "30", "prolongate.png", Key.None, () => LoanType == 3)
				.AddNewCommand(new DelegateCommand(OnAddAlienation, IsContract), Resources.CMD_CONTRACT_ALIENATION, Resources.CMD_CONTRACT_ALIENATION_TOOLTIP, "50", "pawns.png", Key.None, () => LoanType == 1)
				.AddNewCommand(new DelegateCommand(OnAddRefund, IsContract), Resources.CMD_CONTRACT_SALE_REFUND, Resources.CMD_CONTRACT_SALE_REFUND_TOOLTIP, "54", "refund.png", Key.None, () => LoanType == 1 && NewRegulations)
				.AddNewCommand(new DelegateCommand(OnConfiscation, IsContract), Resources.CMD_CONTRACT_CONFISCATION, Resources.CMD_CONTRACT_CONFISCATION_TOOLTIP, "53", "store_out.png", Key.None, () => LoanType == 1)
				.AddNewCommand(new DelegateCommand(OnAddContactNote, IsContract), Resources.CMD_CONTRACT_CONTACT_NOTE, Resources.CMD_CONTRACT_CONTACT_NOTE_TOOLTIP, "55", "note.png")
				.AddNewCommand(new DelegateCommand(OnCancellation, IsContract), Resources.CMD_CONTRACT_CANCEL, Resources.CMD_CONTRACT_CANCEL_TOOLTIP, "22", "cancel.png", Key.None, () => !(LoanHistory?.Loan.NewRegulations ?? false))
				.AddNewCommand(new DelegateCommand(OnAddSchedule, IsContract), Resources.CMD_CONTRACTS_SCHEDULE, Resources.CMD_CONTRACTS_SCHEDULE_TOOLTIP, "410", "schedule_add.png", Key.None, IsContract)
				.AddNewCommand(new DelegateCommand(OnDeleteLastOperation, IsContract), Resources.CMD_CONTRACTS_DEL_LAST_OPERATION, Resources.CMD_CONTRACTS_DEL_LAST_OPERATION_TOOLTIP, "40;41", "delete.png")
				.AddNewCommand(new DelegateCommand(OnDeleteContract, IsContract), Resources.CMD_CONTRACTS_DEL, Resources.CMD_CONTRACTS_DEL_TOOLTIP, "20;25", "delete.png")
				.AddNewGroup(Resources.CMD_CONTRACT_PRINTOUT, Resources.CMD_CONTRACT_PRINTOUT_TOOLTIP, "64", "print.png",
					new[]
					{
						new ModuleCommand(new DelegateCommand(OnPrintDetails, IsContract), Resources.CMD_CONTRACT_PRINT_DETAILS, "67", "print.png"),
						new ModuleCommand(new DelegateCommand(OnPrintSmsConsent, IsContract), Resources.CMD_CONTRACTS_PRINT_CONSENT, "68", "print.png")
					})
				.ToList();
		}

		/// <summary>
		/// These eight commands are bound from the view and refreshed together in
		/// RefreshCommandsState.
		/// </summary>
		public DelegateCommand ShowMoreContractsCommand { get; private set; }
		public DelegateCommand ShowContractStateCommand { get; private set; }
		public DelegateCommand EditCustomerDataCommand { get; private set; }
		public DelegateCommand AuthorizeDataAccessCommand { get; private set; }
		public DelegateCommand EditPlenipotentiaryCommand { get; private set; }
		public DelegateCommand AnnotationsCommand { get; private set; }
		public DelegateCommand PrevContractCommand { get; private set; }
		public DelegateCommand NextContractCommand { get; private set; }

		/// <summary>
		/// Only the commands held in these properties are raised here; a new command property must
		/// be added to this list or its enabled state will go stale.
		/// </summary>
		public override void RefreshCommandsState()
		{
			ShowMoreContractsCommand.RaiseCanExecuteCommand();
			ShowContractStateCommand.RaiseCanExecuteCommand();
			EditCustomerDataCommand.RaiseCanExecuteCommand();
			AnnotationsCommand.RaiseCanExecuteCommand();
			AuthorizeDataAccessCommand.RaiseCanExecuteCommand();
			EditPlenipotentiaryCommand.RaiseCanExecuteCommand();
			PrevContractCommand.RaiseCanExecuteCommand();
			NextContractCommand.RaiseCanExecuteCommand();
			base.RefreshCommandsState();
		}

		/// <summary>
		/// Page 0 with a selected loan loads that loan into this view. Page 1 with a selected
		/// purchase opens it in a separate ContractViewer. Any other outcome changes nothing.
		/// </summary>
		public void OnShowMoreContracts()
		{
			var view = new ContractListViewModel(Customer.Id, LoanHistory.Loan.Id);
			if (view.Show())
			{
				if (view.SelectedPage == 0 && view.LoanList.SelectedItem != null)
				{
					ContractId = view.LoanList.SelectedItem.Id;
					RefreshData();
				}
				else if (view.SelectedPage == 1 && view.PurchaseList.SelectedItem != null)
				{
					new ContractViewer().ShowPurchaseContract(view.PurchaseList.SelectedItem.Id);
				}
			}
		}

		void OnShowContractState()
		{
			var view = new LoanStateViewModel();
			view.Show(LoanHistory);
		}

		/// <summary>
		/// The dialog edits a copy freshly fetched from _customerService rather than the object
		/// returned by the Customer property.
		/// </summary>
		void OnEditCustomerData()
		{
			if (!PersonalDataAccess.IsAuthorized(Customer.Id))
			{
				MessageBox.ShowMessage(Core.Gui.Properties.Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
				return;
			}

			if (new CustomerUpdateViewModel(_customerService.GetCustomer(Customer.Id), () => Global.Settings).Show())
			{
				RefreshData();
			}
		}

		/// <summary>
		/// After a successful authorization, RefreshData re-reads Customer through AuthorizedAccess
		/// and re-evaluates commands, and AuthorizeDataAccess is raised explicitly because nothing
		/// else notifies it.
		/// </summary>
		void OnAuthorizeDataAccess()
		{
			if (new AuthorizePersonalDataViewModel().Show(Customer))
			{
				RefreshData();
				OnPropertyChanged(() => AuthorizeDataAccess);
			}
		}

		void OnEditPlenipotentiary()
		{
			var view = new PlenipotentiaryEditViewModel();
			if (view.Show(LoanHistory.Contract.Id, LoanHistory.Contract.Plenipotentiary))
			{
				// The change is saved through the service together with the current identity name,
				// and only after the dialog returns true.
				_contractService.UpdatePlenipotentiary(view.ContractId, view.Plenipotentiary, PrincipalHelper.Identity.Name);
				RefreshData();
			}
		}

		/// <summary>
		/// A null duplicate opens a blank new contract with no authorization check and no loaded
		/// loan needed. True duplicates the current loan by id, and false starts a new contract for
		/// the current customer. On success, the new contract is loaded through view.IdContract.
		/// </summary>
		void OnAddNewContract(bool? duplicate = null)
		{
			if (duplicate != null && !PersonalDataAccess.IsAuthorized(Customer.Id))
			{
				MessageBox.ShowMessage(Core.Gui.Properties.Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
				return;
			}

			var view = new LoanAddViewModel();
			if (duplicate == null ? view.Show() : (duplicate == true ? view.ShowDuplicate(LoanHistory.Loan.Id) : view.Show(Customer.Id)))
			{
				ContractId = view.IdContract;
				RefreshData();
			}
		}

		void OnAddNewEvent(int operation)
		{
			if (!PersonalDataAccess.IsAuthorized(Customer.Id))
			{
				MessageBox.ShowMessage(Core.Gui.Properties.Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
				return;
			}

			// An archived loan or one with nothing left to pay allows only operation 1 on a
			// non-Auto loan, and only after confirmation. For example, ToPay of 0 with operation 2
			// is refused.
			if (LoanHistory.Loan.Status == ContractStatus.Archived || LoanHistory.State.Total.ToPay <= 0)
			{
				if (operation == 1 && LoanHistory.Loan.Type != Pawnshop.Services.Model.Contracts.LoanType.Auto)
				{
					if (!MessageBox.ShowQuestion("Umowa została spłacona. Czy chcesz mimo to dokonać korekty wpłat klienta?"))
					{
						return;
					}
				}
				else
				{
					MessageBox.ShowMessage("Umowa została spłacona. Operacja spłaty lub przedłużenia terminu splaty pożyczki jest niedostępna!", false);
					return;
				}
			}

			// Saled, Sold and Settled loans are refused for every operation code, including the
			// one confirmed above.
			if (LoanHistory.Loan.Status == ContractStatus.Saled || LoanHistory.Loan.Status == ContractStatus.Sold || LoanHistory.Loan.Status == ContractStatus.Settled)
			{
				MessageBox.ShowMessage("Umowa została przewłaszczona. Operacja spłaty lub przedłużenia terminu spłaty pożyczki jest niedostępna!", false);
				return;
			}

			var view = new LoanAddPaymentViewModel();
			if (view.Show(LoanHistory, operation))
			{
				RefreshData();
			}
		}

		/// <summary>
		/// Uses the same status guards as OnAddNewEvent but without the confirmation override. It
		/// also requires at least one charges scheme for the company and the loan's subtype.
		/// </summary>
		void OnAddCharge()
		{
			if (!PersonalDataAccess.IsAuthorized(Customer.Id))
			{
				MessageBox.ShowMessage(Core.Gui.Properties.Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
				return;
			}

			if (LoanHistory.Loan.Status == ContractStatus.Archived || LoanHistory.State.Total.ToPay <= 0)
			{
				MessageBox.ShowMessage("Umowa została spłacona. Operacja dodawania opłat jest niedostępna!", false);
				return;
			}

			if (LoanHistory.Loan.Status == ContractStatus.Saled || LoanHistory.Loan.Status == ContractStatus.Sold || LoanHistory.Loan.Status == ContractStatus.Settled)
			{
				MessageBox.ShowMessage("Umowa została przewłaszczona. Operacja dodawania opłat jest niedostępna!", false);
				return;
			}

			if (!_configurationService.GetChargesSchemes(Global.IdCompany, ChargesScheme.GetSubType(LoanHistory.Loan.Type), false).Any())
			{
				MessageBox.ShowMessage("Nie można dodać opłaty. Brak zdefiniowanych schematów opłat w konfiguracji programu.", true);
				return;
			}

			var view = new LoanAddChargeViewModel();
			if (view.Show(LoanHistory))
			{
				RefreshData();
			}
		}

		/// <summary>
		/// The checks run in order and the first failing one stops. The overdue branches are
		/// exclusive. A loan that is not overdue requires role "49" plus confirmation. A
		/// NewRegulations loan fewer than 30 days past due requires the same. Otherwise, when
		/// OverdueDays has entries, a loan not yet overdue by the first key only needs
		/// confirmation.
		/// </summary>
		void OnAddAlienation()
		{
			if (!PersonalDataAccess.IsAuthorized(Customer.Id))
			{
				MessageBox.ShowMessage(Core.Gui.Properties.Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
				return;
			}

			if (LoanHistory.Loan.Status == ContractStatus.Saled || LoanHistory.Loan.Status == ContractStatus.Sold || LoanHistory.Loan.Status == ContractStatus.Settled)
			{
				MessageBox.ShowMessage("Towar umowy został już przejęty. Operacja powtórnego przejęcia towaru jest niedostępna!", false);
				return;
			}

			if (LoanHistory.Loan.Status == ContractStatus.Archived)
			{
				MessageBox.ShowMessage("Umowa została spłacona. Operacja przejęcia towaru jest niedostępna!", false);
				return;
			}

			if (!LoanHistory.Loan.IsOverDue())
			{
				if (!PrincipalHelper.Principal.IsInRole("49"))
				{
					MessageBox.ShowMessage("Umowa nie jest zaległa. Nie masz uprawnień do przejęcia towaru, dla umów bieżących!", false);
					return;
				}

				if (!MessageBox.ShowQuestion("Umowa nie jest zaległa. Nie powinno się przejmować towarów, dla których nie minął termin spłaty. Czy na pewno chcesz dokonać przejęcia towaru?", true))
				{
					return;
				}
			}
			else if (LoanHistory.Loan.NewRegulations && !LoanHistory.Loan.IsOverDue(30))
			{
				if (!PrincipalHelper.Principal.IsInRole("49"))
				{
					MessageBox.ShowMessage("Nie upłynął okres 30 dni od terminu spłaty pożyczki. Nie masz uprawnień do przejęcia towaru przed upływem tego terminu.", false);
					return;
				}

				if (!MessageBox.ShowQuestion("Nie upłynął okres 30 dni od terminu spłaty pożyczki. Nie powinno się przejmować towarów przed upływem tego terminu. Czy na pewno chcesz dokonać przejęcia towaru?", true))
				{
					return;
				}
			}
			else if (Global.Settings.OverdueDays.Any() && !LoanHistory.Loan.IsOverDue(Global.Settings.OverdueDays.Keys.First()))
			{
				// Counts whole days from DueDate to today; a due date 10 days ago against a first
				// key of 14 asks the question with 10.
				int countDays = (DateTime.Today - LoanHistory.Loan.DueDate).Days;
				if (!MessageBox.ShowQuestion($"Upłyneło {countDays} dni od terminu spłaty pożyczki. Czy chcesz dokonać przejęcia towaru?"))
				{
					return;
				}
			}

			var view = new LoanAddAlienationViewModel();
			if (view.Show(LoanHistory))
			{
				RefreshData();
			}
		}

		void OnAddRefund()
		{
			if (!PersonalDataAccess.IsAuthorized(Customer.Id))
			{
				MessageBox.ShowMessage(Core.Gui.Properties.Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
				return;
			}

			// A refund needs a nonzero gross sale total.
			if (LoanHistory.State.Sale.Total(AmountType.Gross) == 0)
			{
				MessageBox.ShowMessage("Żaden przedmiot umowy nie został sprzedany. Operacja rozliczenia sprzedaży jest niedostępna!", false);
				return;
			}

			var view = new LoanAddRefundViewModel();
			if (view.Show(LoanHistory))
			{
				RefreshData();
			}
		}

		void OnConfiscation()
		{
			if (!PersonalDataAccess.IsAuthorized(Customer.Id))
			{
				MessageBox.ShowMessage(Core.Gui.Properties.Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
				return;
			}

			// Only loans in Saled status can proceed.
			if (LoanHistory.Loan.Status != ContractStatus.Saled)
			{
				MessageBox.ShowMessage("Towar umowy nie został przejęty. Operacja konfiskaty towaru jest niedostępna!", false);
				return;
			}

			if (LoanHistory.Loan.Status == ContractStatus.Archived)
			{
				MessageBox.ShowMessage("Umowa została spłacona. Operacja konfiskaty towaru jest niedostępna!", false);
				return;
			}

			// All returns true on an empty Things list, so a loan with no things is refused as
			// well as one with none in Store.
			if (LoanHistory.Loan.Things.All(x => x.Status != ThingStatus.Store))
			{
				MessageBox.ShowMessage("Na magazynie nie ma dostępnego towaru z tej umowy!", false);
				return;
			}

			var view = new RemoveThingViewModel(1);
			if (view.Show(LoanHistory))
			{
				RefreshData();
			}
		}

		void OnAddContactNote()
		{
			if (!PersonalDataAccess.IsAuthorized(Customer.Id))
			{
				MessageBox.ShowMessage(Core.Gui.Properties.Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
				return;
			}

			var view = new ContractAddContactViewModel();
			if (view.Show(LoanHistory))
			{
				RefreshData();
			}
		}

		void OnAnnotations()
		{
			// The dialog is seeded with the current description. There is no personal-data check
			// here; the command itself requires a contract and role "60".
			AnnotationViewModel view = new AnnotationViewModel { Description = LoanHistory.Loan.Description };

			if (view.Show())
			{
				_contractService.UpdateAnnotations(LoanHistory.Loan.Id, view.Description, PrincipalHelper.Identity.Name);
				RefreshData();
			}
		}

		/// <summary>
		/// Takes one of two paths. A Settled loan whose last event is a Sale has its status changed
		/// back through ChangeLoansStatus. Otherwise the last event is inspected: Loan, Sale and
		/// StoreReceiptItem events cannot be removed here and the user is told where to remove
		/// them. Any exception, including Last on an empty event list or an unhandled event type,
		/// is caught and shown as an error.
		/// </summary>
		void OnDeleteLastOperation()
		{
			try
			{
				if (!PersonalDataAccess.IsAuthorized(Customer.Id))
				{
					MessageBox.ShowMessage(Core.Gui.Properties.Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
					return;
				}

				// This is checked before the Sale branch, so a settled sale is reverted by a
				// status change instead of being refused.
				if (SettletWithoutEvent())
				{
					var verb = "Zmiana statusu umowy na 'Rozliczona'";

					if (!MessageBox.ShowQuestion($"Ostatnio wykonano operację: \n'{verb}'\n\nCzy na pewno chcesz kontynuować?"))
					{
						return;
					}

					_contractService.ChangeLoansStatus(LoanHistory.Loan.Id, 11, PrincipalHelper.Identity.Name);
				}
				else
				{
					var lastEvent = LoanHistory.Events.Last();

					if (lastEvent is Loan)
					{
						MessageBox.ShowMessage($"Ostatnio wykonano operację: \n'{lastEvent}'\n\nOperację tę możesz usunąć wyłącznie poprzez \n całkowite usunięcie umowy.");
						return;
					}
					else if (lastEvent is Sale)
					{
						var invoice = (lastEvent as Sale).Invoice;
						MessageBox.ShowMessage($"Ostatnio wykonano operację: \n'{lastEvent}'\n\nOperację te możesz usunąć wyłącznie poprzez usunięcie dokumentu o numerze: {invoice.InvoiceNo} w rejestrze sprzedaży.");
						return;
					}
					else if (lastEvent is StoreReceiptItem)
					{
						var storeReceipt = (lastEvent as StoreReceiptItem).StoreReceipt;
						MessageBox.ShowMessage($"Ostatnio wykonano operację: \n'{lastEvent}'\n\nOperację te możesz usunąć wyłącznie poprzez cofnięcie wydania towaru o numerze: {storeReceipt.ReceiptNo} w historii sprzedanych towarów.");
						return;
					}

					// A principal with role "41" but not "40" may delete only events that the
					// service reports as last. When the event is a Prolongate or Refund with a
					// related payment, that payment must also be last.
					if (PrincipalHelper.Principal.IsInRole("41") && !PrincipalHelper.Principal.IsInRole("40"))
					{
						if (!_contractService.IsLastEvent(lastEvent.Id, Global.IdCompany))
						{
							MessageBox.ShowMessage("Uwaga! Posiadasz uprawnienia pozwalające na usunięcie wyłącznie ostatniej operacji danego typu.");
							return;
						}

						// Whichever cast succeeds supplies the related payment id; other event
						// types give null and skip the second check.
						int? relatedPaymentId = (lastEvent as Prolongate)?.IdRelatedPayment ?? (lastEvent as Refund)?.IdRelatedPayment;
						if (relatedPaymentId.HasValue && !_contractService.IsLastEvent(relatedPaymentId.Value, Global.IdCompany))
						{
							MessageBox.ShowMessage("Uwaga! Posiadasz uprawnienia pozwalające na usunięcie wyłącznie ostatniej operacji danego typu.");
							return;
						}
					}

					bool isConnectedToFiscalReceipt = false;
					string message = string.Empty;

					// For a Prolongate or Refund with a related payment, the message names both
					// events. The fiscal-receipt warning is added when that payment's
					// FiscalReceiptNo is non-empty.
					if (lastEvent is Prolongate prolongate && prolongate.IdRelatedPayment.HasValue)
					{
						var payment = LoanHistory.Events.FirstOrDefault(x => x.Id == prolongate.IdRelatedPayment);

						if (payment is Payment)
						{
							isConnectedToFiscalReceipt = !string.IsNullOrEmpty((payment as Payment).FiscalReceiptNo);
						}

						message = $"Ostatnio wykonano operacje: \n'{lastEvent}'\noraz '{payment}'\n\nUsunięcie tych pozycji spowoduje zmianę statusu umowy oraz rejestrów spłat i stanu kasy.{(isConnectedToFiscalReceipt ? "\n\nUsunięcie tych pozycji, nie spowoduje wycofania powiązanego z nimi paragonu fiskalnego." : "")}\n\nCzy na pewno chcesz kontynuować?";
					}
					else if (lastEvent is Payment)
					{
						isConnectedToFiscalReceipt = !string.IsNullOrEmpty((lastEvent as Payment).FiscalReceiptNo);

						message = $"Ostatnio wykonano operację: \n'{lastEvent}'\n\nUsunięcie tej pozycji spowoduje zmianę statusu umowy, statusu towaru oraz rejestrów spłat i stanu kasy.{(isConnectedToFiscalReceipt ? "\n\nUsunięcie tej pozycji, nie spowoduje wycofania powiązanego z nią paragonu fiskalnego." : "")}\n\nCzy na pewno chcesz kontynuować?";
					}
					else if (lastEvent is Alienation)
					{
						message = $"Ostatnio wykonano operację: \n'{lastEvent}'\n\nUsunięcie tej pozycji spowoduje zmianę statusu umowy oraz statusu towaru.\n\nCzy na pewno chcesz kontynuować?";
					}
					else if (lastEvent is Contact)
					{
						message = $"Ostatnio wykonano operację: \n'{lastEvent}'\n\nCzy na pewno chcesz kontynuować?";
					}
					else if (lastEvent is Charge)
					{
						message = $"Ostatnio wykonano operację: \n'{lastEvent}'\n\nCzy na pewno chcesz kontynuować?";
					}
					else if (lastEvent is Refund refund && refund.IdRelatedPayment.HasValue)
					{
						var payment = LoanHistory.Events.FirstOrDefault(x => x.Id == refund.IdRelatedPayment);

						if (payment is Payment)
						{
							isConnectedToFiscalReceipt = !string.IsNullOrEmpty((payment as Payment).FiscalReceiptNo);
						}

						message = $"Ostatnio wykonano operacje: \n'{lastEvent}'\noraz '{payment}'\n\nUsunięcie tych pozycji spowoduje zmianę statusu umowy oraz rejestrów spłat i stanu kasy.{(isConnectedToFiscalReceipt ? "\n\nUsunięcie tych pozycji, nie spowoduje wycofania powiązanego z nimi paragonu fiskalnego." : "")}\n\nCzy na pewno chcesz kontynuować?";
					}
					else
					{
						throw new Exception("Nieobsługiwana operacja");
					}

					// The receipt flag is also forwarded to ShowQuestion's extra arguments, so the
					// prompt differs when a fiscal receipt is involved.
					if (!MessageBox.ShowQuestion(message, isConnectedToFiscalReceipt, isConnectedToFiscalReceipt))
					{
						return;
					}

					_contractService.DeleteContractEvent(lastEvent.Id, PrincipalHelper.Identity.Name);
				}

				// Both paths refresh the contract view and then the main window's balance.
				RefreshData();
				MainWindowModel.Current.RefreshBalance();
			}
			catch (Exception ex)
			{
				MessageBox.ShowError("Błąd podczas usuwania operacji", ex);
			}
		}

		/// <summary>
		/// True when the loan is Settled and its last event is a Sale; Last throws on an empty
		/// event list.
		/// </summary>
		bool SettletWithoutEvent()
		{
			var lastEvent = LoanHistory.Events.Last();
			return LoanHistory.Loan.Status == ContractStatus.Settled && lastEvent is Sale;
		}

		/// <summary>
		/// Deletion is refused while any Sale exists, and the message names the last sale's
		/// invoice. A principal with role "25" but not "20" may delete only what IsLastLoanContract
		/// reports as the company's last loan contract. The confirmation warns when any payment
		/// carries a fiscal receipt number. Exceptions are shown as errors.
		/// </summary>
		void OnDeleteContract()
		{
			try
			{
				if (!PersonalDataAccess.IsAuthorized(Customer.Id))
				{
					MessageBox.ShowMessage(Core.Gui.Properties.Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
					return;
				}

				var sale = LoanHistory.Events.OfType<Sale>().LastOrDefault();
				// A Sale among the events blocks deletion until its invoice is removed from the
				// sales register.
				if (sale != null)
				{
					var invoice = sale.Invoice;
					MessageBox.ShowMessage($"Uwaga! Z pożyczką związany jest dokument sprzedaży o numerze: \n'{invoice.InvoiceNo}'\n\nJeśli chcesz usunąć pożyczkę musisz wcześniej usunąć ten dokument z rejestru sprzedaży.", false);
					return;
				}

				if (PrincipalHelper.Principal.IsInRole("25") && !PrincipalHelper.Principal.IsInRole("20") && !_contractService.IsLastLoanContract(LoanHistory.Loan.ContractNo, Global.IdCompany))
				{
					MessageBox.ShowMessage("Uwaga! Posiadasz uprawnienia pozwalające na usunięcie wyłącznie ostatniej umowy pożyczki.", true);
					return;
				}

				bool isConnectedToFiscalReceipt = LoanHistory.Events.OfType<Payment>().Any(x => !string.IsNullOrEmpty(x.FiscalReceiptNo));
				if (MessageBox.ShowQuestion($"Usuwasz umowę pożyczki {LoanHistory.Loan.ContractNo}.\n\nOperacja ta związana jest z usunięciem wszystkich danych związanych z umową. Spowoduje zmianę rejestrów spłat i stanu kasy.{(isConnectedToFiscalReceipt ? "\n\nUsunięcie umowy, nie spowoduje wycofania powiązanych z nią paragonów fiskalnych." : "")}\n\nCzy na pewno chcesz kontynuować?", true, true))
				{
					_contractService.DeleteContract(LoanHistory.Loan.Id, PrincipalHelper.Identity.Name);
					RefreshData();
					MainWindowModel.Current.RefreshBalance();
				}
			}
			catch (Exception ex)
			{
				MessageBox.ShowError("Błąd podczas usuwania umowy", ex);
			}
		}

		void OnCancellation()
		{
			if (!PersonalDataAccess.IsAuthorized(Customer.Id))
			{
				MessageBox.ShowMessage(Core.Gui.Properties.Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
				return;
			}

			// Archived loans and loans with nothing left to pay give the same message through
			// separate checks.
			if (LoanHistory.Loan.Status == ContractStatus.Archived)
			{
				MessageBox.ShowMessage("Umowa została spłacona. Operacja anulowania umowy pożyczki jest niedostępna!", false);
				return;
			}

			if (LoanHistory.State.Total.ToPay <= 0)
			{
				MessageBox.ShowMessage("Umowa została spłacona. Operacja anulowania umowy pożyczki jest niedostępna!", false);
				return;
			}

			if (LoanHistory.Loan.Status == ContractStatus.Saled)
			{
				MessageBox.ShowMessage("Umowa została przewłaszczona. Operacja anulowania umowy pożyczki jest niedostępna!", false);
				return;
			}

			// The prompt appears only once the withdrawal window has passed. A loan signed on the
			// 1st with 14 days prompts from the 16th, because on the 15th Date+14 equals today and
			// the < test is false.
			if (LoanHistory.Loan.Date.AddDays(Global.Settings.DaysOfWithdrawal) < DateTime.Today)
			{
				if (!MessageBox.ShowQuestion($"Upłynął już okres {Global.Settings.DaysOfWithdrawal} dni od daty podpisania umowy. Czy na pewno chcesz rozwiązać umowę pożyczki? "))
				{
					return;
				}
			}

			var view = new LoanAddPaymentViewModel();
			// Cancellation goes through the payment dialog with operation code 16, which bypasses
			// OnAddNewEvent's guards.
			if (view.Show(LoanHistory, 16))
			{
				RefreshData();
			}
		}

		/// <summary>
		/// Contact events open without a personal-data check; every other event needs authorization
		/// and opens its document report.
		/// </summary>
		public void OnShowEventDetails(Event item)
		{
			if (item is Contact)
			{
				var view = new LoanContactViewModel { Item = item as Contact };
				view.Show();
				return;
			}
			else
			{
				if (!PersonalDataAccess.IsAuthorized(Customer.Id))
				{
					MessageBox.ShowMessage(Core.Gui.Properties.Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
					return;
				}

				var viewer = new ContractViewer();
				viewer.ShowDocument(item.Id, LoanReportType.Event);
			}
		}

		public void OnShowThingDetails(Thing item)
		{
			var view = new ThingDetailsModel(false);
			if (view.Show(item))
			{
				RefreshData();
			}
		}

		public void OnPrintThingLabel(Thing item)
		{
			// The category is looked up among the standard thing store's categories by the item's
			// category id. GetEditorLabelPrinter then supplies both the printer and the template
			// used below.
			var category = Global.ThingStores.FirstOrDefault(x => x.IsStandard).Categories.FirstOrDefault(x => x.Id == item.Category);
			string template;
			string labelPrinter;
			category.GetEditorLabelPrinter(out labelPrinter, out template);

			ReportViewer.DoPrintout(null,
				viewer => viewer
					.AddPlainCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions).GetItemCodes(item))
					.Generate(template),
					labelPrinter);
		}

		/// <summary>
		/// Summary mode prints one label with the loan codes and a table of all things on
		/// EditorLabelPrinter1. The separate modes print per thing: PrintContractSeparate keeps the
		/// loan template and printer, while PrintThingSeparate takes both from each thing's
		/// category. Errors are caught and shown.
		/// </summary>
		protected void OnPrintLabel(PrintContractLabel label)
		{
			try
			{
				if (label == PrintContractLabel.PrintContractSummary)
				{
					ReportViewer.DoPrintout(viewer => viewer
						.AddPlainCodes(new LoanCodes(Global.Settings).GetItemCodes(LoanHistory))
						.AddTableCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions).GetTableCodes(LoanHistory.Loan.Things))
						.Generate("Umowy - etykieta pożyczki"),
						Global.Settings.EditorLabelPrinter1);
				}
				else if (label == PrintContractLabel.PrintContractSeparate || label == PrintContractLabel.PrintThingSeparate)
				{
					var standartThingStore = Global.ThingStores.FirstOrDefault(x => x.IsStandard);
					var template = "Umowy - etykieta pożyczki";
					var labelPrinter = Global.Settings.EditorLabelPrinter1;
					foreach (var thing in LoanHistory.Loan.Things)
					{
						if (label == PrintContractLabel.PrintThingSeparate)
						{
							var category = standartThingStore.Categories.FirstOrDefault(x => x.Id == thing.Category);
							category.GetEditorLabelPrinter(out labelPrinter, out template);
						}

						// Item-unit things print one copy per unit, so a quantity of 3 prints
						// three labels; any other unit prints once.
						var copies = thing.Unit == ThingUnit.Item ? thing.Quantity : 1;

						for (int i = 0; i < copies; i++)
						{
							ReportViewer.DoPrintout(viewer => viewer
								.AddPlainCodes(new LoanCodes(Global.Settings).GetItemCodes(LoanHistory))
								.AddTableCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions).GetTableCodes(new List<Thing> { thing }))
								.AddPlainCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions).GetItemCodes(thing))
								.Generate(template),
								labelPrinter);
						}
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.ShowError("Wystąpił błąd podczas drukowania etykiet", ex);
			}
		}

		protected void OnPrintDetails()
		{
			// Uses the loan codes, the event table and the things of LoanHistory.Contract, not
			// LoanHistory.Loan.
			ReportViewer.DoPrintout(null, viewer => viewer
				.AddPlainCodes(new LoanCodes(Global.Settings).GetItemCodes(LoanHistory))
				.AddTableCodes(new EventCodes().GetTableCodes(LoanHistory.Events))
				.AddTableCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions).GetTableCodes(LoanHistory.Contract.Things))
				.Generate("Umowy - historia umowy pożyczki"));
		}

		protected void OnPrintSmsConsent()
		{
			ReportViewer.DoPrintout(null, viewer => viewer
				.AddPlainCodes(new LoanCodes(Global.Settings).GetItemCodes(LoanHistory))
				.AddTableCodes(new EventCodes().GetTableCodes(LoanHistory.Events))
				.AddTableCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions).GetTableCodes(LoanHistory.Contract.Things))
				.Generate("Umowy - zgoda na kontakt - um. pożyczki"));

			// After printing, the user is offered to set SMS consent if the customer lacks it; a
			// fresh customer record is fetched, updated and saved, then the view is refreshed.
			if (!Customer.SmsConsent && MessageBox.ShowQuestion("Czy zaznaczyć zgodę na powiadomienia SMS w danych klienta?"))
			{
				var customer = _customerService.GetCustomer(Customer.Id);
				customer.SmsConsent = true;
				_customerService.UpdateCustomer(customer);
				RefreshData();
			}
		}

		private bool CanPrevContract()
		{
			return LoanHistory != null;
		}

		private void OnPrevContract()
		{
			// The prefix and number are joined with a space and parsed. The previous number is
			// used only if it exists in the current company, and it is assigned through ContractNo
			// so the delayed lookup loads it. The prefix is unchanged.
			var prevContractNo = Number.ParseExact(NumberPrefix + " " + ContractNo)?.Prev();
			if (prevContractNo != null && _contractService.Exist(prevContractNo, Global.IdCompany))
			{
				ContractNo = prevContractNo.ToShortString();
			}
		}

		private bool CanNextContract()
		{
			return LoanHistory != null;
		}

		private void OnNextContract()
		{
			// Works like OnPrevContract but steps forward with Next.
			var nextContractNo = Number.ParseExact(NumberPrefix + " " + ContractNo)?.Next();
			if (nextContractNo != null && _contractService.Exist(nextContractNo, Global.IdCompany))
			{
				ContractNo = nextContractNo.ToShortString();
			}
		}

		private void OnAddSchedule()
		{
			if (LoanHistory == null)
			{
				return;
			}

			// Passes the short number and prefix of the loaded contract to the schedule dialog;
			// nothing is refreshed afterward.
			new ScheduleUpdateViewModel { ContractNo = LoanHistory.Contract.ContractNo?.ToShortString(), Prefix = LoanHistory.Contract.ContractNo?.Prefix }.Show();
		}

		private void SetOthersContractInfo()
		{
			// Customer is null whenever no loan is loaded, which makes the LoanHistory access
			// below reachable only with a loan present.
			if (Customer != null)
			{
				var contractInfo = _contractService.GetContractInfo(Global.IdCompany, Customer.Id, LoanHistory.Loan.Id);
				// Overdue contracts take precedence: 1 overdue and 2 current give state 3 and a
				// message with both counts, while 0 overdue and 2 current give state 2. The
				// current loan's id is passed to GetContractInfo alongside the customer.
				OthersContractState = contractInfo.OverdueContractCount > 0 ? 3 : contractInfo.CurrentContractCount > 0 ? 2 : 0;

				if (contractInfo.OverdueContractCount > 0 && contractInfo.CurrentContractCount > 0)
				{
					OthersContractInfo = $"Klient posiada inne umowy zaległe: {contractInfo.OverdueContractCount} i bieżące: {contractInfo.CurrentContractCount}";
				}
				else if (contractInfo.OverdueContractCount > 0)
				{
					OthersContractInfo = $"Klient posiada inne umowy zaległe: {contractInfo.OverdueContractCount}";
				}
				else if (contractInfo.CurrentContractCount > 0)
				{
					OthersContractInfo = $"Klient posiada inne umowy bieżące: {contractInfo.CurrentContractCount}";
				}
				else
				{
					OthersContractInfo = null;
				}

				return;
			}

			OthersContractState = 0;
			OthersContractInfo = null;
		}
	}
}
