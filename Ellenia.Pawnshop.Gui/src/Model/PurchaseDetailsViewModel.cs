/*
 * Drives the details screen for a single purchase contract: it loads the purchase history, exposes
 * its status, day counters and redemption figures for binding, and offers the operations allowed
 * for the purchase type. LoadContractHistory fills PurchaseHistory and the bindable redemption
 * values, then raises change notifications for the computed properties that read PurchaseHistory.
 * BuildCommands wires each operation to a handler and a can-execute predicate, and some also to a
 * visibility predicate based on PurchaseType. Most handlers follow one pattern: check
 * personal-data access, refuse blocked statuses with a message, optionally ask for confirmation,
 * open a dialog model and call RefreshData when it succeeds. RefreshData reloads through the base
 * class and then recomputes the summary of the customer's other contracts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ellenia.Core.Gui.Model;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Core.Services.Model.Security;
using Ellenia.Pawnshop.Gui.Model.Contracts;
using Ellenia.Pawnshop.Gui.Model.Store;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Reports;
using Alienation = Ellenia.Pawnshop.Services.Model.Events.Alienation;
using Contact = Ellenia.Pawnshop.Services.Model.Events.Contact;
using CoreResources = Ellenia.Core.Gui.Properties.Resources;
using RepurchaseTerm = Ellenia.Pawnshop.Services.Model.Events.RepurchaseTerm;
using Sale = Ellenia.Pawnshop.Services.Model.Events.Sale;

namespace Ellenia.Pawnshop.Gui.Model
{
	/// <summary>
	/// Purchase-specific details view that keeps a PurchaseHistory alongside the base
	/// ContractHistory and derives display labels and command availability from it.
	/// </summary>
	public class PurchaseDetailsViewModel : ContractDetailsViewModel
	{
		/// <summary>
		/// Last loaded purchase with its events and state; the computed properties read through it
		/// and fall back to defaults while it is null.
		/// </summary>
		private PurchaseHistory _purchaseHistory;
		/// <summary>
		/// Type code compared against Purchase.STANDARD, PRELIMINARY, REDEMPTION and RESERVATION;
		/// the visibility predicates in BuildCommands evaluate it.
		/// </summary>
		private int _purchaseType;
		private decimal? _redemptionCurrentProfit;
		private decimal? _redemptionCurrentValue;
		/// <summary>
		/// One of the ContractState values set by SetOthersContractInfo: Overdue takes precedence
		/// over Current, otherwise None.
		/// </summary>
		private int _othersContractState;
		private string _othersContractInfo;

		/// <summary>
		/// Starts as a standard purchase until a history is loaded; the state command's can-execute
		/// is re-evaluated in RefreshCommandsState.
		/// </summary>
		public PurchaseDetailsViewModel()
		{
			PurchaseType = Purchase.STANDARD;
			ShowContractStateCommand = new DelegateCommand(OnShowContractState, CanShowContractState);
		}
		public PurchaseHistory PurchaseHistory
		{
			get => _purchaseHistory;
			set => SetProperty(ref _purchaseHistory, value, () => PurchaseHistory);
		}
		public int PurchaseType
		{
			get => _purchaseType;
			set => SetProperty(ref _purchaseType, value, () => PurchaseType);
		}
		/// <summary>
		/// Key and description come from the same call with the configured overdue-day thresholds;
		/// without a history the key falls back to 0 and the description to null.
		/// </summary>
		public int StatusId => PurchaseHistory?.Purchase.GetPurchaseStatusDesc(Global.Settings.OverdueDays).Key ?? 0;
		public string StatusDesc => PurchaseHistory?.Purchase.GetPurchaseStatusDesc(Global.Settings.OverdueDays).Value;
		/// <summary>
		/// Present tense only for a current or overdue contract; past tense otherwise, including
		/// when nothing is loaded.
		/// </summary>
		public string CurrentDaysDesc => PurchaseHistory == null || !PurchaseHistory.Purchase.IsCurrentOrOverdue ? "Umowa trwała" : "Umowa trwa";
		/// <summary>
		/// True only for a preliminary purchase that is current, overdue or terminated.
		/// </summary>
		public bool Preliminary => PurchaseType == Purchase.PRELIMINARY && (PurchaseHistory.Purchase.IsCurrentOrOverdue || PurchaseHistory.Purchase.Status == PurchaseStatusType.Terminated);
		/// <summary>
		/// For a current contract it separates overdue from remaining time. For a closed one it
		/// reports "before term" only when StatusDate precedes RedemptionDate, so a null date on
		/// either side falls through to "after term". That is also the result when no history is
		/// loaded.
		/// </summary>
		public string LeftDaysDesc
		{
			get
			{
				if (PurchaseHistory != null)
				{
					if (PurchaseHistory.Purchase.IsCurrentOrOverdue)
						return PurchaseHistory.Purchase.IsOverDue() ? "Po terminie" : "Pozostało";
					else
					{
						if (PurchaseHistory.Purchase.StatusDate < PurchaseHistory.Purchase.RedemptionDate)
							return "Przed terminem";
					}
				}
				return "Po terminie";
			}
		}
		/// <summary>
		/// Standard purchases have no term, so both counters are null for them; otherwise a value
		/// of 12 renders as "12 dni".
		/// </summary>
		public string CurrentDays => PurchaseHistory == null || PurchaseHistory.Purchase.Type == Purchase.STANDARD ? null : $"{PurchaseHistory.Purchase.CurrentDays} dni";
		public string LeftDays => PurchaseHistory == null || PurchaseHistory.Purchase.Type == Purchase.STANDARD ? null : $"{PurchaseHistory.Purchase.LeftDays} dni";
		public int MaxDays => PurchaseHistory?.Purchase?.Days ?? 0;
		public decimal? RedemptionCurrentProfit
		{
			get => _redemptionCurrentProfit;
			set => SetProperty(ref _redemptionCurrentProfit, value, () => RedemptionCurrentProfit);
		}
		public decimal? RedemptionCurrentValue
		{
			get => _redemptionCurrentValue;
			set => SetProperty(ref _redemptionCurrentValue, value, () => RedemptionCurrentValue);
		}
		/// <summary>
		/// The PCC-3 printout needs an amount strictly above 1000, so 1500 qualifies and 1000 does
		/// not. A preliminary purchase qualifies only once confiscated; every other type qualifies
		/// whatever its status.
		/// </summary>
		public bool PrintPcc => PurchaseHistory != null && 
								PurchaseHistory.Purchase.Amount > 1000 && 
								(PurchaseHistory.Purchase.Type != Purchase.PRELIMINARY || PurchaseHistory.Purchase.Status == PurchaseStatusType.Confiscated);
		public int OthersContractState
		{
			get => _othersContractState;
			set => SetProperty(ref _othersContractState, value, () => OthersContractState);
		}
		public string OthersContractInfo
		{
			get => _othersContractInfo;
			set => SetProperty(ref _othersContractInfo, value, () => OthersContractInfo);
		}

		/// <summary>
		/// Reads the purchase history as of today and copies its type and redemption state into
		/// bindable properties. The computed properties have no setters, so their change
		/// notifications are raised here by hand. A null result resets the type to STANDARD, clears
		/// profit and value and hides the status.
		/// </summary>
		protected override ContractHistory LoadContractHistory(int idContract)
		{
			var purchaseHistory = _contractService.GetPurchaseHistory(idContract, DateTime.Today);
			PurchaseType = purchaseHistory?.Purchase.Type ?? Purchase.STANDARD;
			PurchaseHistory = purchaseHistory;
			RedemptionCurrentProfit = purchaseHistory?.State.CurrentProfit;
			RedemptionCurrentValue = purchaseHistory?.State.CurrentValue;
			ShowStatus = purchaseHistory != null && purchaseHistory.Purchase.Type != Purchase.STANDARD;
			OnPropertyChanged(() => StatusDesc);
			OnPropertyChanged(() => LeftDaysDesc);
			OnPropertyChanged(() => LeftDays);
			OnPropertyChanged(() => CurrentDaysDesc);
			OnPropertyChanged(() => CurrentDays);
			OnPropertyChanged(() => Preliminary);
			OnPropertyChanged(() => PrintPcc);

			return purchaseHistory;
		}
		/// <summary>
		/// Takes the number prefix from the company's default purchase scheme before the base
		/// initialisation runs; without a scheme the prefix is left unchanged.
		/// </summary>
		protected override void OnInitialize()
		{
			var scheme = _configurationService.GetDefaultPurchaseScheme(Global.IdCompany);
			if (scheme != null)
				NumberPrefix = scheme.NumberPrefix;
			
			base.OnInitialize();
		}

		/// <summary>
		/// When the loaded purchase belongs to a company other than the current one, the contract
		/// id and number are cleared and ContractNo is notified before the base activation runs.
		/// </summary>
		protected override void OnActivate()
		{
			if (PurchaseHistory != null && Global.IdCompany != PurchaseHistory.Purchase.IdCompany)
			{
				ContractId = null;
				_contractNo = null;
				OnPropertyChanged(() => ContractNo);
			}
			base.OnActivate();
		}

		/// <summary>
		/// Each entry pairs a DelegateCommand (handler plus can-execute) with resource texts, a
		/// code string, an icon and optionally a visibility predicate on PurchaseType. One handler
		/// can appear under different captions per type. OnRedemptionContract serves both
		/// REDEMPTION and RESERVATION. OnAlienation serves REDEMPTION/RESERVATION as well as
		/// PRELIMINARY.
		/// </summary>
		protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
		{
			return mcBuilder.AddNewCommand(new DelegateCommand(() => OnAddNewContract()),
					Resources.CMD_CONTRACTS_ADD, Resources.CMD_CONTRACTS_ADD_TOOLTIP, "80", "add.png")
				.AddNewGroup(Resources.CMD_CONTRACTS_DUPLICATE, Resources.CMD_CONTRACTS_DUPLICATE_TOOLTIP, "81", "duplicate.png", new[]
				{
					new ModuleCommand(new DelegateCommand(() => OnAddNewContract(true), CanDuplicate), Resources.CMD_CONTRACTS_DUPLICATE_1, "81", "duplicate.png"),
					new ModuleCommand(new DelegateCommand(() => OnAddNewContract(false), CanDuplicate), Resources.CMD_CONTRACTS_DUPLICATE_2, "81", "duplicate.png")
				}, new DelegateCommand(() => { }, CanDuplicate))
				.AddNewCommand(new DelegateCommand(() => OnProlongateContract(false), CanProlongate), Resources.CMD_CONTRACTS_REDEMPTION_PROLONGATE, Resources.CMD_CONTRACTS_REDEMPTION_PROLONGATE_TOOLTIP, "83", "prolongate.png", Key.None, () => PurchaseType != Purchase.STANDARD)
				.AddNewCommand(new DelegateCommand(() => OnProlongateContract(true), CanProlongate), Resources.CMD_CONTRACTS_SHIFT_DUEDATE, Resources.CMD_CONTRACTS_SHIFT_DUEDATE_TOOLTIP, "84", "shift_date.png", Key.None, () => PurchaseType == Purchase.PRELIMINARY)
				.AddNewCommand(new DelegateCommand(OnRedemptionContract, CanRedemption), Resources.CMD_CONTRACTS_REDEMPTION, Resources.CMD_CONTRACTS_REDEMPTION_TOOLTIP, "85", "sell.png", Key.None, () => PurchaseType == Purchase.REDEMPTION)
				.AddNewCommand(new DelegateCommand(OnRedemptionContract, CanRedemption), Resources.CMD_CONTRACTS_SALE, Resources.CMD_CONTRACTS_SALE_TOOLTIP, "85", "sell.png", Key.None, () => PurchaseType == Purchase.RESERVATION)
				.AddNewCommand(new DelegateCommand(OnCancellation, CanCancellation), Resources.CMD_CONTRACT_RENOUNCEMENT, Resources.CMD_CONTRACT_RENOUNCEMENT_TOOLTIP, "87", "cancel.png", Key.None, () => PurchaseType == Purchase.PRELIMINARY)
				.AddNewCommand(new DelegateCommand(OnAlienation, CanAlienation), Resources.CMD_CONTRACT_TO_SALE, Resources.CMD_CONTRACT_TO_SALE_TOOLTIP, "91", "pawns.png", Key.None, () => PurchaseType.IsOneOf(Purchase.REDEMPTION, Purchase.RESERVATION))
				.AddNewCommand(new DelegateCommand(OnAlienation, CanAlienation), Resources.CMD_CONTRACT_CONCLUSION, Resources.CMD_CONTRACT_CONCLUSION_TOOLTIP, "91", "pawns.png", Key.None, () => PurchaseType == Purchase.PRELIMINARY)
				.AddNewCommand(new DelegateCommand(OnConfiscation, CanConfiscation), Resources.CMD_CONTRACT_CONFISCATION, Resources.CMD_CONTRACT_CONFISCATION_TOOLTIP, "75", "store_out.png")
				.AddNewCommand(new DelegateCommand(OnContactNote, ExistContract), Resources.CMD_CONTRACT_CONTACT_NOTE, Resources.CMD_CONTRACT_CONTACT_NOTE_TOOLTIP, "95", "note.png")
				.AddNewCommand(new DelegateCommand(OnAddSchedule, ExistContract), Resources.CMD_CONTRACTS_SCHEDULE, Resources.CMD_CONTRACTS_SCHEDULE_TOOLTIP, "410", "schedule_add.png", Key.None, ExistContract)
				.AddNewCommand(new DelegateCommand(OnDeleteLastOperation, ExistContract), Resources.CMD_CONTRACTS_DEL_LAST_OPERATION, Resources.CMD_CONTRACTS_DEL_LAST_OPERATION_TOOLTIP, "93;86", "delete.png")
				.AddNewCommand(new DelegateCommand(OnDeleteContract, ExistContract), Resources.CMD_CONTRACTS_DEL, Resources.CMD_CONTRACTS_DEL_TOOLTIP, "90;92", "delete.png")
				.AddNewGroup(Resources.CMD_CONTRACT_PRINTOUT, Resources.CMD_CONTRACT_PRINTOUT_TOOLTIP, "94", "print.png", new[]
				{
					new ModuleCommand(new DelegateCommand(OnPrintDetails, ExistContract), Resources.CMD_CONTRACT_PRINT_DETAILS, "102", "print.png"),
					new ModuleCommand(new DelegateCommand(OnPrintPcc, ExistContract), Resources.CMD_CONTRACT_PRINT_PCC, "103", "print.png", Key.None, () => PrintPcc),
					new ModuleCommand(new DelegateCommand(OnPrintSmsConsent, ExistContract), Resources.CMD_CONTRACTS_PRINT_CONSENT, "106", "print.png"),
				})
				.ToList();
		}
		private bool CanDuplicate()
		{
			return PurchaseHistory != null;
		}
		/// <summary>
		/// A null argument opens an empty new-contract dialog, true duplicates the current
		/// purchase, and false starts a new contract for the current customer. Only the two
		/// duplicate variants check personal-data access. On success the new contract id becomes
		/// the shown one and the data is reloaded.
		/// </summary>
		private void OnAddNewContract(bool? duplicate = null)
		{
			if (duplicate.HasValue && !PersonalDataAccess.IsAuthorized(Customer.Id))
			{
				MessageBox.ShowMessage(CoreResources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
				return;
			}
			var model = new PurchaseAddViewModel();
			var result = !duplicate.HasValue ? model.Show() :
				duplicate.Value ? model.ShowDuplicate(PurchaseHistory.Purchase.Id) : model.Show(Customer.Id);
			if (result)
			{
				ContractId = model.IdContract;
				RefreshData();
			}
		}
		private bool CanRedemption()
		{
			return PurchaseHistory != null && PurchaseHistory.Purchase.Type.IsOneOf(Purchase.REDEMPTION, Purchase.RESERVATION);
		}
		/// <summary>
		/// The purchase is fetched again from the service, and the status check runs on that copy
		/// rather than on the cached PurchaseHistory. Redeemed or confiscated purchases are
		/// refused; otherwise a redemption invoice dialog opens for the fetched contract.
		/// </summary>
		private void OnRedemptionContract()
		{
			if (!PersonalDataAccess.IsAuthorized(Customer.Id))
			{
				MessageBox.ShowMessage(CoreResources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
				return;
			}

			var contract = _contractService.GetPurchase(PurchaseHistory.Purchase.Id);

			string message = null;
			if (contract.Status == PurchaseStatusType.Redeemed)
			{
				message = "Umowa została już odkupiona. Operacja powtórnego odkupienia towaru jest niedostępna!";
			}
			else if (contract.Status == PurchaseStatusType.Confiscated)
			{
				message = "Towar został przejęty. Operacja odkupienia towaru jest niedostępna!";
			}

			if (message != null)
			{
				MessageBox.ShowMessage(message, true);
				return;
			}

			if (new AddInvoiceViewModel((int)InvoiceType.Redemption).Show(contract))
				RefreshData();
		}
		private bool CanProlongate()
		{
			return PurchaseHistory != null && PurchaseHistory.Purchase.Type != Purchase.STANDARD;
		}
		/// <summary>
		/// shiftOnly true only moves the due date and false prolongs the contract. Both paths use
		/// the same payment dialog with VoucherType.PurchasePayment plus the flag. Terminated,
		/// redeemed and confiscated purchases are refused, with the operation name inserted into
		/// the message.
		/// </summary>
		private void OnProlongateContract(bool shiftOnly)
		{
			if (!PersonalDataAccess.IsAuthorized(Customer.Id))
			{
				MessageBox.ShowMessage(CoreResources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
				return;
			}

			var operation = shiftOnly ? "przesnięcia terminu" : "przedłużenia umowy";

			string message = null;
			if (PurchaseHistory.Purchase.Status == PurchaseStatusType.Terminated)
			{
				message = $"Umowa została rozwiązana. Operacja {operation} jest niedostępna!";
			}
			else if (PurchaseHistory.Purchase.Status == PurchaseStatusType.Redeemed)
			{
				message = $"Umowa została odkupiona. Operacja {operation} jest niedostępna!";
			}
			else if (PurchaseHistory.Purchase.Status == PurchaseStatusType.Confiscated)
			{
				message = $"Towar został przejęty. Operacja {operation} jest niedostępna!";
			}
			if (message != null)
			{
				MessageBox.ShowMessage(message, true);
				return;
			}

			var model = new PurchaseAddPaymentViewModel();
			if (model.Show(PurchaseHistory, VoucherType.PurchasePayment, shiftOnly))
				RefreshData();
		}
		private bool CanCancellation()
		{
			return PurchaseHistory != null && PurchaseHistory.Purchase.Type == Purchase.PRELIMINARY;
		}
		/// <summary>
		/// Terminated and confiscated purchases are refused outright. Once the redemption date has
		/// passed, the user is only asked to confirm.
		/// </summary>
		private void OnCancellation()
		{
			if (!PersonalDataAccess.IsAuthorized(Customer.Id))
			{
				MessageBox.ShowMessage(CoreResources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
				return;
			}

			string message = null;
			if (PurchaseHistory.Purchase.Status == PurchaseStatusType.Terminated)
			{
				message = "Umowa została już rozwiązana. Operacja ponownego rozwiązania umowy jest niedostępna!";
			}
			else if (PurchaseHistory.Purchase.Status == PurchaseStatusType.Confiscated)
			{
				message = "Towar został przejęty. Operacja rozwiązania umowy jest niedostępna!";
			}
			if (message != null)
			{
				MessageBox.ShowMessage(message, true);
				return;
			}

			// A missing redemption date counts as DateTime.MaxValue and never warns. The
			// comparison is strict: a date of yesterday asks the question, a date of today does
			// not.
			if ((PurchaseHistory.Purchase.RedemptionDate ?? DateTime.MaxValue) < DateTime.Today)
			{
				message = "Upłynął już umowny termin odstąpienia od umowy.";
			}
			if (message != null && !MessageBox.ShowQuestion(message + "\nCzy na pewno chcesz rozwiązać umowę?", true))
				return;

			var model = new PurchaseAddPaymentViewModel();
			if (model.Show(PurchaseHistory, VoucherType.PreliminaryTermination))
				RefreshData();
		}
		private bool CanAlienation()
		{
			return PurchaseHistory != null && PurchaseHistory.Purchase.Type != Purchase.STANDARD;
		}
		/// <summary>
		/// Runs in two stages: hard refusals shown as messages, then warnings the user may confirm.
		/// </summary>
		private void OnAlienation()
		{
			if (!PersonalDataAccess.IsAuthorized(Customer.Id))
			{
				MessageBox.ShowMessage(CoreResources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
				return;
			}

			// Latest takeover event; it only separates a confiscated purchase that was already
			// taken over (refused) from one confiscated without a takeover (allowed).
			var alienation = ContractHistory.Events.OfType<Alienation>().LastOrDefault();

			string message = null;
			if (PurchaseHistory.Purchase.Status == PurchaseStatusType.Terminated)
			{
				message = "Umowa została rozwiązana. Operacja przejęcia towaru jest niedostępna!";
			}
			else if (PurchaseHistory.Purchase.Status == PurchaseStatusType.Redeemed)
			{
				message = "Umowa została odkupiona. Operacja przejęcia towaru jest niedostępna!";
			}
			else if (PurchaseHistory.Purchase.Status == PurchaseStatusType.Confiscated && alienation != null)
			{
				message = "Towar został już przejęty. Operacja powtórnego przejęcia towaru jest niedostępna!";
			}
			else if (PurchaseHistory.Purchase.Type.IsOneOf(Purchase.REDEMPTION, Purchase.RESERVATION) &&
				   !PrincipalHelper.Principal.IsInRole(UserFunctionType.ConfiscateCurrentOverTime) && !PurchaseHistory.Purchase.IsOverDue())
			{
				message = "Umowa nie jest zaległa. Nie masz uprawnień do przejęcia towaru, dla umów bieżących!";
			}
			if (message != null)
			{
				MessageBox.ShowMessage(message, true);
				return;
			}

			// A current contract always warns. An overdue one warns only when IsOverDue with the
			// first configured threshold key is false, and the warning shows the days elapsed
			// since the redemption date; a date ten days ago gives 10.
			if (!PurchaseHistory.Purchase.IsOverDue())
			{
				message = "Umowa nie jest zaległa. Nie powinno się przejmować towaru, dla umów bieżących.";
			}
			else if (Global.Settings.OverdueDays.Any() && !PurchaseHistory.Purchase.IsOverDue(Global.Settings.OverdueDays.Keys.First()))
			{
				message = string.Format("Upłynął okres {0} dni od terminu ważności umowy.", (DateTime.Today - PurchaseHistory.Purchase.RedemptionDate.Value).Days);
			}
			if (message != null && !MessageBox.ShowQuestion(message + "\nCzy na pewno chcesz wykonać operację przejęcia towaru?", true))
				return;

			var model = new PurchaseAddAlienationViewModel();
			if (model.Show(PurchaseHistory))
				RefreshData();
		}
		private bool CanConfiscation()
		{
			return PurchaseHistory != null;
		}
		/// <summary>
		/// Refuses terminated or redeemed purchases and non-standard purchases that have no
		/// takeover event; standard purchases skip that takeover check. It also refuses when no
		/// item has status Valid or OutOfStock, and All is true for an empty item list, so a
		/// purchase without items is refused too. Otherwise the confiscation dialog works on the
		/// whole ContractHistory.
		/// </summary>
		private void OnConfiscation()
		{
			if (!PersonalDataAccess.IsAuthorized(Customer.Id))
			{
				MessageBox.ShowMessage(CoreResources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
				return;
			}

			var alienation = ContractHistory.Events.OfType<Alienation>().LastOrDefault();

			string message = null;
			if (PurchaseHistory.Purchase.Status == PurchaseStatusType.Terminated)
			{
				message = "Umowa została rozwiązana. Operacja konfiskaty towaru jest niedostępna!";
			}
			else if (PurchaseHistory.Purchase.Status == PurchaseStatusType.Redeemed)
			{
				message = "Umowa została odkupiona. Operacja konfiskaty towaru jest niedostępna!";
			}
			else if (PurchaseHistory.Purchase.Type != Purchase.STANDARD && alienation == null)
			{
				message = "Umowa nie została przejęta. Operacja konfiskaty towaru jest niedostępna!";
			}
			else if (PurchaseHistory.Purchase.Things.All(x => !(new[] { ThingStatus.Valid, ThingStatus.OutOfStock }).Contains(x.Status)))
			{
				message = "Na magazynie nie ma dostępnego towaru z tej umowy!";
			}
			if (message != null)
			{
				MessageBox.ShowMessage(message, true);
				return;
			}

			var model = new RemoveThingViewModel(RemoveBookItemType.Confiscation);
			if (model.Show(ContractHistory))
				RefreshData();
		}
		/// <summary>
		/// Opens the contact-note dialog for the current contract history and reloads when a note
		/// is saved.
		/// </summary>
		private void OnContactNote()
		{
			var model = new ContractAddContactViewModel();
			if (model.Show(ContractHistory))
				RefreshData();
		}
		/// <summary>
		/// Only the newest event in ContractHistory can be removed. The contract itself, a sale
		/// (removed through its invoice) and a store receipt item (reverted through its receipt)
		/// are refused with guidance. All other failures, including the throw for unsupported event
		/// types, end in the error dialog of the catch.
		/// </summary>
		private void OnDeleteLastOperation()
		{
			try
			{
				if (!PersonalDataAccess.IsAuthorized(Customer.Id))
				{
					MessageBox.ShowMessage(CoreResources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
					return;
				}

				// Last() throws on an empty event list, which the catch below reports as an error.
				var contractEvent = ContractHistory.Events.Last();
				if (contractEvent is Contract)
				{
					MessageBox.ShowMessage(string.Format("Ostatnio wykonano operację: \n'{0}'\n\nOperację tę możesz usunąć wyłącznie poprzez \n całkowite usunięcie umowy.", contractEvent), false);
					return;
				}
				if (contractEvent is Sale)
				{
					var invoice = (contractEvent as Sale).Invoice;
					MessageBox.ShowMessage(string.Format("Ostatnio wykonano operację: \n'{0}'\n\nOperację te możesz usunąć wyłącznie poprzez usunięcie dokumentu o numerze: {1} w rejestrze sprzedaży.", contractEvent, invoice.InvoiceNo), false);
					return;
				}
				if (contractEvent is StoreReceiptItem)
				{
					var receipt = (contractEvent as StoreReceiptItem).StoreReceipt;
					MessageBox.ShowMessage(string.Format("Ostatnio wykonano operację: \n'{0}'\n\nOperację te możesz usunąć wyłącznie poprzez cofnięcie wydania towaru o numerze: {1} w historii sprzedanych towarów.", contractEvent, receipt.ReceiptNo), false);
					return;
				}
				// A user with DelLastOperation but without DelAnyLastOperation may remove only an
				// event the service reports as the company's last. For a prolongation, its related
				// payment must pass the same test.
				if (PrincipalHelper.Principal.IsInRole(UserFunctionType.DelLastOperation) && !PrincipalHelper.Principal.IsInRole(UserFunctionType.DelAnyLastOperation))
				{
					if (!_contractService.IsLastEvent(contractEvent.Id, Global.IdCompany))
					{
						MessageBox.ShowMessage("Uwaga! Posiadasz uprawnienia pozwalające na usunięcie wyłącznie ostatniej operacji danego typu.", true);
						return;
					}
					var idRelatedPayment = (contractEvent as RepurchaseTerm)?.IdRelatedPayment;
					if (idRelatedPayment != null && !_contractService.IsLastEvent(idRelatedPayment.Value, Global.IdCompany))
					{
						MessageBox.ShowMessage("Uwaga! Posiadasz uprawnienia pozwalające na usunięcie wyłącznie ostatniej operacji danego typu.", true);
						return;
					}
				}

				var showFiscalReceiptMessage = false;
				var message = string.Empty;
				// A prolongation with a related payment is removed together with it. The payment
				// is looked up by id in PurchaseHistory.Events. The fiscal receipt note is added
				// only when that payment is a PurchasePayment with a receipt number, because
				// removal leaves the receipt in place.
				if (contractEvent is RepurchaseTerm)
				{
					var prolongate = contractEvent as RepurchaseTerm;
					if (prolongate.IdRelatedPayment != null)
					{
						var relatedPayment = PurchaseHistory.Events.FirstOrDefault(x => x.Id == prolongate.IdRelatedPayment);
						if (relatedPayment is PurchasePayment)
							showFiscalReceiptMessage = !string.IsNullOrEmpty((relatedPayment as PurchasePayment).FiscalReceiptNo);
						message = $"Ostatnio wykonano operacje: " +
								  $"\n'{contractEvent}'" +
								  $"\noraz '{relatedPayment}'" +
								  "\n\nUsunięcie tych pozycji spowoduje zmianę statusu umowy oraz rejestrów spłat i stanu kasy." +
								  $"{(showFiscalReceiptMessage ? "\n\nUsunięcie tych pozycji, nie spowoduje wycofania powiązanego z nimi paragonu fiskalnego." : "")}" +
								  "\n\nCzy na pewno chcesz kontynuować?";
					}
					else
					{
						message = $"Ostatnio wykonano operację: " +
								$"\n'{contractEvent}'" +
								"\n\nUsunięcie tej pozycji spowoduje zmianę statusu umowy." +
								"\n\nCzy na pewno chcesz kontynuować?";
					}
				}
				else if (contractEvent is PurchasePayment)
				{
					showFiscalReceiptMessage = !string.IsNullOrEmpty((contractEvent as PurchasePayment).FiscalReceiptNo);
					message = $"Ostatnio wykonano operację: " +
							  $"\n'{contractEvent}'" +
							  "\n\nUsunięcie tej pozycji spowoduje zmianę statusu umowy, statusu towaru oraz rejestrów spłat i stanu kasy." +
							  $"{(showFiscalReceiptMessage ? "\n\nUsunięcie tej pozycji, nie spowoduje wycofania powiązanego z nią paragonu fiskalnego." : "")}" +
							  "\n\nCzy na pewno chcesz kontynuować?";
				}

				else if (contractEvent is Alienation)
				{
					message = $"Ostatnio wykonano operację: " +
							  $"\n'{contractEvent}'" +
							  $"\n\nUsunięcie tej pozycji spowoduje zmianę statusu umowy oraz statusu towaru." +
							  "\n\nCzy na pewno chcesz kontynuować?";
				}
				else if (contractEvent is Contact)
				{
					message = $"Ostatnio wykonano operację: " +
							  $"\n'{contractEvent}'" +
							  "\n\nCzy na pewno chcesz kontynuować?";
				}
				else
					throw new Exception("Nieobsługiwana operacja");

				// Removes the event by id under the current user's name, then reloads both the
				// details and the main window balance, since payments affect the cash state.
				if (MessageBox.ShowQuestion(message))
				{
					_contractService.DeleteContractEvent(contractEvent.Id, PrincipalHelper.Identity.Name);
					RefreshData();
					MainWindowModel.Current.RefreshBalance();
				}
			}
			catch (Exception ex)
			{
				MessageBox.ShowError("Błąd podczas usuwania operacji", ex);
			}
		}
		/// <summary>
		/// Deletion is refused while any sale event exists, because its sales document must be
		/// removed first. Users with DelLastContract but without DelArbitrary may delete only the
		/// company's last purchase contract, matched by number. After confirmation the whole
		/// contract is removed and the balance is refreshed.
		/// </summary>
		private void OnDeleteContract()
		{
			try { 
				if (!PersonalDataAccess.IsAuthorized(Customer.Id))
				{
					MessageBox.ShowMessage(CoreResources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
					return;
				}

				var sale = ContractHistory.Events.OfType<Sale>().LastOrDefault();
				if (sale != null)
				{
					var invoice = sale.Invoice;
					MessageBox.ShowMessage($"Uwaga! Z umową związany jest dokument sprzedaży o numerze: " +
										   $"\n'{invoice.InvoiceNo}'" +
										   "\n\nJeśli chcesz usunąć umowę musisz wcześniej usunąć ten dokument z rejestru sprzedaży.", false);
					return;
				}
				if (PrincipalHelper.Principal.IsInRole(UserFunctionType.DelLastContract) && !PrincipalHelper.Principal.IsInRole(UserFunctionType.DelArbitrary) && !_contractService.IsLastPurchaseContract(ContractHistory.Contract.ContractNo, Global.IdCompany))
				{
					MessageBox.ShowMessage("Uwaga! Posiadasz uprawnienia pozwalające na usunięcie wyłącznie ostatniej umowy kupna-sprzedaży.", true);
					return;
				}

				if (MessageBox.ShowQuestion(
					$"Usuwasz umowę kupna-sprzedaży {ContractHistory.Contract.ContractNo}." +
					"\n\nOperacja ta związana jest z usunięciem wszystkich danych związanych z umową. Spowoduje zmianę rejestrów sprzedaży i stanu kasy." +
					"\n\nCzy na pewno chcesz kontynuować?", true, true))
				{
					_contractService.DeleteContract(ContractHistory.Contract.Id, PrincipalHelper.Identity.Name);
					RefreshData();
					MainWindowModel.Current.RefreshBalance();
				}
			}
			catch (Exception ex)
			{
				MessageBox.ShowError("Błąd podczas usuwania umowy", ex);
			}
		}

		/// <summary>
		/// Bound on its own, outside the built command list, so RefreshCommandsState re-evaluates
		/// it explicitly.
		/// </summary>
		public DelegateCommand ShowContractStateCommand { get; set; }
		private bool CanShowContractState()
		{
			return ContractHistory != null && PurchaseHistory.Purchase.Type != Purchase.STANDARD;
		}
		private void OnShowContractState()
		{
			var model = new PurchaseStateViewModel();
			model.Show(PurchaseHistory);
		}
		/// <summary>
		/// The plenipotentiary question is asked only when the company has a first or last name for
		/// one; otherwise the flag is false without asking. The print view is loaded by purchase
		/// id. The report is then generated from cleared codes plus company-level PCC codes and
		/// purchase codes.
		/// </summary>
		private void OnPrintPcc()
		{
			var company = PrincipalHelper.Identity.Company;
			var showPlenipotentiaryOnPCC3 = (!string.IsNullOrEmpty(company.PlenipotentiaryFirstName) || !string.IsNullOrEmpty(company.PlenipotentiaryLastName)) &&
											MessageBox.ShowQuestion("Czy na deklaracji PCC-3 wyświetlić dane pełnomocnika?");

			var source = _contractService.GetDataLoader(typeof(PurchasePrintView));
			var item = source.GetDataItem<PurchasePrintView>(PurchaseHistory.Purchase.Id);

			ReportViewer.DoPrintout(null, viewer =>
			{
				viewer
				.ClearPlainCodes()
				.AddPlainCodes(new PccGlobalCodes(Global.Settings, showPlenipotentiaryOnPCC3).GetItemCodes(company))
				.AddPlainCodes(new PurchaseViewCodes().GetItemCodes(item))
				.Generate("Kasa - umowy kupna-sprzedaży powyżej 1 000,00 zł (deklaracje PCC-3)");
			}, null, true);
		}
		/// <summary>
		/// Prefills the schedule dialog with the short form of the contract number and its prefix;
		/// both stay null when the number is missing.
		/// </summary>
		private void OnAddSchedule()
		{
			if (PurchaseHistory == null)
				return;

			var model = new ScheduleUpdateViewModel
			{
				ContractNo = PurchaseHistory.Contract.ContractNo?.ToShortString(),
				Prefix = PurchaseHistory.Contract.ContractNo?.Prefix
			};
			model.Show();
		}
		
		public override void RefreshCommandsState()
		{
			base.RefreshCommandsState();
			ShowContractStateCommand.RaiseCanExecuteCommand();
		}

		/// <summary>
		/// After the base reload, the other-contracts summary is recomputed. With no contract
		/// loaded, the purchase fields are cleared by hand, their labels are notified and the
		/// commands are re-evaluated.
		/// </summary>
		protected override void RefreshData()
		{
			base.RefreshData();
			SetOthersContractInfo();
			if (ContractHistory == null)
			{
				RedemptionCurrentProfit = null;
				RedemptionCurrentValue = null;
				PurchaseHistory = null;
				OnPropertyChanged(() => StatusDesc);
				OnPropertyChanged(() => LeftDaysDesc);
				OnPropertyChanged(() => LeftDays);
				OnPropertyChanged(() => CurrentDaysDesc);
				OnPropertyChanged(() => CurrentDays);
				RefreshCommandsState();
			}
		}

		/// <summary>
		/// Summarises the customer's other contracts from the service, passing the current purchase
		/// id. For example, 2 overdue and 1 current give state Overdue and a text with both counts,
		/// while 0 and 0 give None and a null text.
		/// </summary>
		private void SetOthersContractInfo()
		{
			if (Customer != null)
			{
				var contractInfo = _contractService.GetContractInfo(Global.IdCompany, Customer.Id, PurchaseHistory.Purchase.Id);
				OthersContractState = contractInfo.OverdueContractCount > 0 ? ContractState.Overdue :
					contractInfo.CurrentContractCount > 0 ? ContractState.Current : ContractState.None;

				if (contractInfo.OverdueContractCount > 0 && contractInfo.CurrentContractCount > 0)
					OthersContractInfo = $"Klient posiada inne umowy zaległe: {contractInfo.OverdueContractCount} i bieżące: {contractInfo.CurrentContractCount}";
				else if (contractInfo.OverdueContractCount > 0)
					OthersContractInfo = $"Klient posiada inne umowy zaległe: {contractInfo.OverdueContractCount}";
				else if (contractInfo.CurrentContractCount > 0)
					OthersContractInfo = $"Klient posiada inne umowy bieżące: {contractInfo.CurrentContractCount}";
				else OthersContractInfo = null;
			}
			else
			{
				// Without a customer there is nothing to summarise, so state and text are reset.
				OthersContractState = ContractState.None;
				OthersContractInfo = null;
			}
		}
	}
}
