/*
 * Adds an extra charge to an existing loan through a two-page wizard and saves it with any
 * printouts generated from the chosen templates. Show stores the loan history, and OnInitialize
 * then loads charge schemes, picks one and sets today as the date. Property setters chain into
 * each other: Date recalculates the loan state and arrears and reapplies the scheme, the scheme
 * sets number and amount, and the amount refreshes the non-interest cost limit. A background task
 * adds the customer's other recent loans to that limit. OnValidate checks number, date and limit
 * on page 0 and the extra data on page 1, and OnSaving builds the Charge and sends it with the
 * generated documents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Model.Common;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Gui.View.Contracts;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Reports;

using MessageBox = Ellenia.Core.Gui.Model.Base.MessageBox;

namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    /// <summary>
    /// Holds the charge being entered, the loan state recalculated for its date and the
    /// non-interest cost limit it is checked against.
    /// </summary>
    public class LoanAddChargeViewModel : WizardDialogModel
    {
        private readonly IConfigurationService _configurationService;
        /// <summary>
        /// Despite the field name, this events service supplies charge numbers, duplicate checks,
        /// loan data loaders, loan histories and the final AddCharge call.
        /// </summary>
        private readonly IEventsService _contractsService;
        private LoanState _loanState;
        private IList<ChargesScheme> _schemes;
        private ChargesScheme _selectedSchema;
        private string _arrearsHeader;
        private DateTime _date;
        private DateTime _overdueDate;
        private string _numberPrefix;
        private string _chargeNo;
        private int _overdueDays;
        private decimal _chargeAmount;
        private decimal _overdueLoan;
        private decimal _overdueCosts;
        private decimal _overdueAmount;
        private decimal _maxNonInterestCostsAmount;

        /// <summary>
        /// Page indexes 0 and 1 are the ones handled in OnValidate. Number and date are locked
        /// unless the current principal is in the role named by the string passed to IsInRole.
        /// </summary>
        public LoanAddChargeViewModel() : base(new LoanAddChargeView(), 2)
        {
            _configurationService = ServiceLocator.GetService<IConfigurationService>();
            _contractsService = ServiceLocator.GetService<IEventsService>();
            OtherData = new OtherDataViewModel();
            MaxNonInterestCosts = new MaxNonInterestCosts();
            ShowMaxNonInterestCostsCommand = new DelegateCommand(OnShowMaxNonInterestCosts);
            ArrearsHeader = "Stan na dziś:";
            DisableNumberAndDate = !PrincipalHelper.Principal.IsInRole("610");
        }

        /// <summary>
        /// LoanHistory must be set before the dialog initializes, because OnInitialize and every
        /// setter chained from it read LoanHistory.Loan.
        /// </summary>
        public bool Show(LoanHistory loanHistory)
        {
            LoanHistory = loanHistory;
            LoanState = LoanHistory.State;
            return Show();
        }

        /// <summary>
        /// Order matters: setting SelectedSchema runs SetScheme while _date is still unset, then
        /// setting Date recalculates LoanState and reapplies the scheme for today, and only then
        /// can CalculateMaxNonInterestCosts read LoanState. OrderByDescending on IsDefault puts a
        /// default scheme first, otherwise the first listed scheme is taken.
        /// </summary>
        protected override void OnInitialize()
        {
            Schemes = _configurationService.GetChargesSchemes(Global.IdCompany, ChargesScheme.GetSubType(LoanHistory.Loan.Type), false);
            SelectedSchema = Schemes.OrderByDescending(x => x.IsDefault).FirstOrDefault();
            Date = DateTime.Today;
            CalculateMaxNonInterestCosts();
            base.OnInitialize();
        }

        /// <summary>
        /// Validate marks the property with the message and returns false when its predicate is
        /// true, so each predicate describes the error case.
        /// </summary>
        protected override bool OnValidate(int page)
        {
            if (page == 0)
            {
                // The duplicate check runs only for a well-formed number. Declining the question
                // marks the number as invalid, while accepting replaces it with the next free
                // number and leaves no error.
                if (Validate(() => ChargeNo, x => !Core.Services.Model.Number.IsValidNumber(x, SelectedSchema.NumberType, SelectedSchema.NumberMinLength), "Brak lub nieprawidłowy format numeru"))
                    if (_contractsService.ExistChargeNo(new Core.Services.Model.Number(ChargeNo, NumberPrefix), Global.IdCompany))
                    {
                        if (!MessageBox.ShowQuestion("Operacja o podanym numerze już istnieje.\nCzy zmienić numer na kolejny?"))
                            Validate(() => ChargeNo, x => true, "Operacja o podanym numerze już istnieje");
                        else
                            ChargeNo = _contractsService.GetNextChargesNumber(_date, SelectedSchema.NumberType, NumberPrefix, Global.IdCompany).ToShortString();
                    }

                // Example: if the last event is dated on the 10th, a charge dated the 9th is
                // rejected and one dated the 10th passes.
                var lastEvent = LoanHistory.Events.Last();
                Validate(() => Date, x => x < lastEvent.Date, string.Format("Data operacji nie może być wcześniejsza od {0}", lastEvent.Date));

                // The test compares ChargeAmount alone with MaxNonInterestCostsAmount, while the
                // message shows ChargeAmount plus MaxNonInterestCosts.UsedCosts against
                // CaclulatedCosts. For example, a charge of 50 with 120 already used and a limit
                // of 150 is reported as 170.00 against 150.00.
                var maxNonInterestCostExceeded = Global.Settings.MaxOtherCostsWarning != SalesWarning.Disabled && ChargeAmount > MaxNonInterestCostsAmount;
                var message = string.Concat(string.Format("Łączne koszty pozaodsetkowe naliczone klientowi wynoszą: {0:N2} zł.\n", ChargeAmount + MaxNonInterestCosts.UsedCosts), string.Format(" Koszty te przekraczają wartość maksymalną: {0:N2} zł.\n\n", MaxNonInterestCosts.CaclulatedCosts), " Co chcesz teraz zrobić?");
                // Only this failure returns false at once. The warning dialog gets an action that
                // lowers ChargeAmount to the limit, and a flag telling whether the setting is
                // anything other than Blocade.
                if (!Validate(() => ChargeAmount, x => maxNonInterestCostExceeded, message, () => LoanMaxCostsWarningViewModel.Show(message, () => ChargeAmount = MaxNonInterestCostsAmount, Global.Settings.MaxOtherCostsWarning != SalesWarning.Blocade)))
                    return false;
            }
            if (page == 1)
            {
                // Page 1 only asks OtherData to validate itself; its result is recorded and left
                // to base.OnValidate.
                Validate(() => OtherData, x => !x.RunValidation(), "Wprowadź inne dane");
            }

            return base.OnValidate(page);
        }

        /// <summary>
        /// Builds the charge from the current wizard state, including the arrears values computed
        /// by SetArrears for the chosen date.
        /// </summary>
        protected override bool OnSaving()
        {
            var numberNo = new Core.Services.Model.Number(ChargeNo, NumberPrefix);
            var charge = new Charge
            {
                IdContract = Loan.Id, 
                Schema = SelectedSchema, 
                Date = Date, 
                DocumentNo = numberNo, 
                RegDescription = string.Format("Opłaty inne - {0}", numberNo), 
                Description = OtherData.AdditionalInfo, 
                ChargeAmount = ChargeAmount, 
                OverdueDays = OverdueDays, 
                OverdueLoan = OverdueLoan,
                OverdueCosts = OverdueCosts,
                OverdueDate = OverdueDate
            };

            // The list stays empty when no template is checked, and AddCharge is then called with
            // no documents.
            var documents = new List<Document>();
            var checkedTemplates = SelectedSchema.Templates.Where(x => x.IsChecked).ToList();
            if (checkedTemplates.Count > 0)
            {
                // Printout codes come from the new charge, from a history built from the loan's
                // events and the state recalculated for the charge date, and from the pledged
                // things as a table.
                ReportViewer.DoPrintout(viewer => viewer
                    .AddPlainCodes(new ChargesCodes().GetItemCodes(charge))
                    .AddPlainCodes(new LoanCodes(Global.Settings).GetItemCodes(new LoanHistory(LoanHistory.Events, LoanState)))
                    .AddTableCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions).GetTableCodes(Loan.Things))
                    .Generate(checkedTemplates, documents));
            }

            charge.SetIdentityData(OtherData.UserSymbol);
            _contractsService.AddCharge(charge, documents, OtherData.Schedule);
            return base.OnSaving();
        }

        public LoanHistory LoanHistory { get; set; }
        public Loan Loan { get { return LoanHistory.Loan; } }
        public LoanState LoanState
        {
            get { return _loanState; }
            set { SetProperty(ref _loanState, value, () => LoanState); }
        }

        public IList<ChargesScheme> Schemes
        {
            get { return _schemes; }
            set { SetProperty(ref _schemes, value, () => Schemes); }
        }

        /// <summary>
        /// Every change of scheme regenerates the number and amount, so manual edits to ChargeNo or
        /// ChargeAmount are overwritten.
        /// </summary>
        public ChargesScheme SelectedSchema
        {
            get { return _selectedSchema; }
            set
            {
                SetProperty(ref _selectedSchema, value, () => SelectedSchema);
                SetScheme();
            }
        }

        public string ArrearsHeader
        {
            get { return _arrearsHeader; }
            set { SetProperty(ref _arrearsHeader, value, () => ArrearsHeader); }
        }

        public OtherDataViewModel OtherData { get; set; }
        public bool DisableNumberAndDate { get; set; }

        /// <summary>
        /// Changing the date recalculates the state and arrears and, through SetArrears, also
        /// resets the number and amount from the scheme.
        /// </summary>
        public DateTime Date
        {
            get { return _date; }
            set
            {
                SetProperty(ref _date, value, () => Date);
                SetArrears();
            }
        }

        public DateTime OverdueDate
        {
            get { return _overdueDate; }
            set { SetProperty(ref _overdueDate, value, () => OverdueDate); }
        }

        public string NumberPrefix
        {
            get { return _numberPrefix; }
            set { SetProperty(ref _numberPrefix, value, () => NumberPrefix); }
        }

        public string ChargeNo
        {
            get { return _chargeNo; }
            set { SetProperty(ref _chargeNo, value, () => ChargeNo); }
        }

        public int OverdueDays
        {
            get { return _overdueDays; }
            set { SetProperty(ref _overdueDays, value, () => OverdueDays); }
        }

        /// <summary>
        /// Each new amount resets the limits and rereads the maximum cost, which in turn raises
        /// MaxNonInterestCostsExceeded.
        /// </summary>
        public decimal ChargeAmount
        {
            get { return _chargeAmount; }
            set 
            { 
                SetProperty(ref _chargeAmount, value, () => ChargeAmount);
                SetCharges();
            }
        }

        public decimal OverdueLoan
        {
            get { return _overdueLoan; }
            set { SetProperty(ref _overdueLoan, value, () => OverdueLoan); }
        }

        public decimal OverdueCosts
        {
            get { return _overdueCosts; }
            set { SetProperty(ref _overdueCosts, value, () => OverdueCosts); }
        }

        public decimal OverdueAmount
        {
            get { return _overdueAmount; }
            set { SetProperty(ref _overdueAmount, value, () => OverdueAmount); }
        }

        public MaxNonInterestCosts MaxNonInterestCosts { get; set; }
        public decimal MaxNonInterestCostsAmount
        {
            get { return _maxNonInterestCostsAmount; }
            set
            {
                SetProperty(ref _maxNonInterestCostsAmount, value, () => MaxNonInterestCostsAmount);
                OnPropertyChanged(() => MaxNonInterestCostsExceeded);
            }
        }
        public bool MaxNonInterestCostsExceeded { get { return ChargeAmount > MaxNonInterestCostsAmount; } }

        /// <summary>
        /// Shown only when the other-costs warning setting is not Disabled, the same condition
        /// OnValidate uses.
        /// </summary>
        public bool ShowMaxNonInterestCosts { get { return Global.Settings.MaxOtherCostsWarning != SalesWarning.Disabled; } }
        /// <summary>
        /// Paid non-interest costs of the state at the chosen date plus the charge now being
        /// entered.
        /// </summary>
        public decimal TotalNonInterestCosts
        {
            get
            {
                var applyToOtherCosts = Global.Settings.MaxOtherCostsWarning != SalesWarning.Disabled;
                return LoanState.GetNonInterestCosts(applyToOtherCosts).Paid + ChargeAmount;
            }
        }

        public DelegateCommand ShowMaxNonInterestCostsCommand { get; set; }
        private void OnShowMaxNonInterestCosts()
        {
            var loanMaxCosts = new LoanMaxCostsViewModel();
            loanMaxCosts.Show(MaxNonInterestCosts);
        }

        /// <summary>
        /// ChargeType 0 takes the scheme amount as is, otherwise it is a percentage of the loan
        /// amount rounded to two places away from zero. Example: 1.5 percent of 1,001 gives 15.015,
        /// stored as 15.02. The number is requested for _date, so it follows the current charge
        /// date.
        /// </summary>
        private void SetScheme()
        {
            NumberPrefix = SelectedSchema.NumberPrefix;
            ChargeNo = _contractsService.GetNextChargesNumber(_date, SelectedSchema.NumberType, NumberPrefix, Global.IdCompany).ToShortString();
            ChargeAmount = SelectedSchema.ChargeType == 0 ? SelectedSchema.ChargeAmount : Math.Round(0.01M * SelectedSchema.ChargeAmount * Loan.Amount, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Gives "dziś:" when the date is today, otherwise ": " followed by the short date.
        /// </summary>
        private void SetArrears()
        {
            const string format = "Stan na{0}";
            ArrearsHeader = string.Format(format, Date.Date == DateTime.Today ? " dziś:" : ": " + Date.ToShortDateString());

            // LoanState is replayed from all events up to Date, so later steps and the printout
            // see the loan as it stands on that day.
            var calculator = new LoanStateCalculator(Global.Settings);
            LoanState = calculator.Calculate(Date, LoanHistory.Events);
            SetScheme();

            // Overdue counts from the next installment date, or from the due date when there is
            // none. Example: a date on the 15th with an overdue date on the 10th gives 5 days, and
            // any date before the 10th gives 0.
            OverdueDate = Loan.NextInstallmentDate ?? Loan.DueDate;
            OverdueDays = Math.Max(0, (Date - OverdueDate).Days);
            if (Loan.Type == LoanType.Installment)
            {
                if (OverdueDays > 0)
                {
                    // Overdue capital is the sum of capital installments dated before Date minus
                    // the capital paid so far. Example: two past installments of 100 each with 150
                    // paid give 50.
                    OverdueLoan = Loan.Installments.Where(x => x.Date < Date).Sum(x => x.CapitalInstallment) - LoanState.Amount.Paid;
                    OverdueCosts = LoanState.TotalCosts.ToPay;
                }
                else
                {
                    OverdueLoan = decimal.Zero;
                    OverdueCosts = decimal.Zero;
                }
            }
            else
            {
                // Other loan types count the whole unpaid amount and all unpaid costs as overdue
                // once any day has passed.
                OverdueLoan = OverdueDays > 0 ? LoanState.Amount.ToPay : decimal.Zero;
                OverdueCosts = OverdueDays > 0 ? LoanState.TotalCosts.ToPay : decimal.Zero;
            }
            OverdueAmount = OverdueLoan + OverdueCosts;
        }

        /// <summary>
        /// Runs on every amount change and copies the limit from MaxNonInterestCosts.MaxCosts.
        /// </summary>
        private void SetCharges()
        {
            MaxNonInterestCosts.Limits = Loan.Limits;
            MaxNonInterestCostsAmount = MaxNonInterestCosts.MaxCosts;
        }

        /// <summary>
        /// NewRegulations and Limits are always set. The rest runs only when the non-interest cost
        /// warning is enabled, a separate setting from the other-costs warning used for
        /// applyToOtherCosts. CurrentLoanCosts uses LoanState, so Date must already be set.
        /// </summary>
        private void CalculateMaxNonInterestCosts()
        {
            MaxNonInterestCosts.NewRegulations = Loan.NewRegulations;
            MaxNonInterestCosts.Limits = Loan.Limits;
            if (Global.Settings.MaxNonInterestCostsWarning == SalesWarning.Disabled)
                return;

            var applyToOtherCosts = Global.Settings.MaxOtherCostsWarning != SalesWarning.Disabled;
            MaxNonInterestCosts.CurrentLoan = Loan.Amount;
            MaxNonInterestCosts.CurrentLoanCosts = LoanState.GetNonInterestCosts(applyToOtherCosts).Due;
            MaxNonInterestCosts.FirstLoanIn120DaysInfo = string.Empty;

            // These locals are filled by the task and read by the continuation. The info text
            // starts with this loan's contract number.
            var costsIn120Days = 0M;
            var costsIn120DaysInfo = Loan.ContractNo.ToString();
            var task = new Task(() =>
            {
                // Under new regulations the lookup is skipped, but the continuation still runs and
                // adds zero costs and this loan's number only.
                if (Loan.NewRegulations)
                {
                    return;
                }
                var loader = _contractsService.GetDataLoader(typeof(LoanView));
                // These are the customer's other loans, except type pl, that are in progress
                // (overdue too) or closed and dated within 120 days before today. The window counts
                // from today, not from this loan's date.
                loader.SetFilter(new List<Core.Services.Model.Criteria.ICriterion>
                    {
                        Core.Services.Model.Criteria.Expression.Not(Core.Services.Model.Criteria.Expression.Eq("Id", Loan.Id)),
                        Core.Services.Model.Criteria.Expression.Not(Core.Services.Model.Criteria.Expression.Eq("Type", (int)LoanType.Pawns)),
                        Core.Services.Model.Criteria.Expression.Eq("IdCustomer", Loan.IdCustomer),
                        Core.Services.Model.Criteria.Expression.In("Status", new[] { ContractStatus.InProgress, ContractStatus.Overdue, ContractStatus.Closed }),
                        Core.Services.Model.Criteria.Expression.Gt("Date", DateTime.Today.AddDays(-120))
                    });
                loader.SetSort(new List<Core.Services.Model.Criteria.Order>
                    {
                        Core.Services.Model.Criteria.Order.Asc("Date"),
                        Core.Services.Model.Criteria.Order.Asc("Id")
                    });
                var list = loader.GetDataItems<LoanView>();
                var first = list.FirstOrDefault();
                if (first != null)
                {
                    // The oldest matching loan counts as the first loan in the window only if it
                    // precedes this one: an earlier date, or the same date with a lower Id.
                    if (first.Date < Loan.Date || (first.Date == Loan.Date && first.Id < Loan.Id))
                    {
                        MaxNonInterestCosts.FirstLoanIn120Days = first.Amount;
                        MaxNonInterestCosts.FirstLoanIn120DaysInfo = string.Format("Kwota dotyczy: {0}", first.ContractNo);
                    }
                }
                // Each listed loan adds its contract number after a comma and its due non-interest
                // costs, taken from a history evaluated at its due date, or at today when it has
                // none.
                foreach (var item in list)
                {
                    if (!string.IsNullOrEmpty(costsIn120DaysInfo))
                        costsIn120DaysInfo += ", ";
                    costsIn120DaysInfo += item.ContractNo;
                    var history = _contractsService.GetLoanHistory(item.Id, item.DueDate ?? DateTime.Today, null);
                    costsIn120Days += history.State.GetNonInterestCosts(applyToOtherCosts).Due;
                }
            });
            // The continuation is attached before the task starts, and it runs however the task
            // ends. Until it finishes, MaxNonInterestCostsAmount keeps the value set through
            // SetCharges.
            task.ContinueWith(x =>
            {
                // The costs are added to whatever CostsIn120Days already holds rather than
                // replacing it.
                MaxNonInterestCosts.CostsIn120Days += costsIn120Days;
                if (!string.IsNullOrEmpty(costsIn120DaysInfo))
                {
                    MaxNonInterestCosts.CostsIn120DaysInfo = string.Format("Koszty dotyczą: {0}", costsIn120DaysInfo);
                }
                MaxNonInterestCosts.ContractDate = Loan.Date;
                MaxNonInterestCosts.CalculateInFirsDay = Loan.InterestInFirstDay;
                MaxNonInterestCosts.Limits = Loan.Limits;
                MaxNonInterestCosts.DueDate = Loan.DueDate;
                // The limit is evaluated at the later of the due date and today.
                MaxNonInterestCosts.Date = Loan.DueDate > DateTime.Today ? Loan.DueDate : DateTime.Today;
                MaxNonInterestCostsAmount = MaxNonInterestCosts.MaxCosts;
            });
            // The task is created unstarted so the continuation is in place before any work runs.
            task.Start();
        }
    }
}
