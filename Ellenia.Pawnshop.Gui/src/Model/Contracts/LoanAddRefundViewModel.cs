/*
 * Drives a wizard dialog that settles a pawn loan after its pledged items were sold, splitting the
 * money left from the sale into a repayment of the loan's arrears and a refund of the surplus to
 * the customer. Show stores the loan history, and OnInitialize loads the payment forms and schemes
 * and then sets Date. Each Date change recalculates the loan state and picks a scheme in
 * SetArrears, and SetScheme derives the document numbers and the payment and surplus amounts.
 * OnValidate checks numbers, dates, cost limits and the register balance. OnSaving builds Payment
 * and Refund events, can print a fiscal receipt and printouts, and hands everything to the events
 * service in one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Gui.FiscalPrinter;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Model.Common;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Gui.Model.Config;
using Ellenia.Pawnshop.Gui.View.Contracts;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    /// <summary>
    /// Keeps the wizard's working state in fields behind notifying properties. Several setters
    /// cascade, so the order of assignments matters: Date recomputes the arrears, RefundFeeAmount
    /// recomputes RefundAmount, and PaymentAmount re-splits the payment.
    /// </summary>
    public class LoanAddRefundViewModel : EventWizardDialogModel<EventScheme>
    {
        /// <summary>
        /// Splits a total payment over principal, interest and fee components for a given loan
        /// state; every recalculation in this class goes through it.
        /// </summary>
        private readonly PaymentCalculator _paymentCalculator;

        /// <summary>
        /// Component split of the current repayment. PaymentAmount mirrors its Total, and
        /// CreatePaymentEvent copies its parts one field at a time.
        /// </summary>
        private PaymentAmounts _paymentAmounts;
        private LoanState _loanState;
        private string _arrearsHeader;
        private DateTime _date;
        private string _paymentNoPrefix;
        private string _paymentNo;
        private decimal _paymentAmount;
        private decimal _maxNonInterestCostsAmount;
        private string _refundNoPrefix;
        private string _refundNo;
        private PaymentForm _refundPaymentForm;
        private decimal _refundAmount;
        private decimal _refundFeeAmount;
        private decimal _surplusAmount;
        private string _externalNo;
        private IList<PaymentForm> _paymentForms;

        public LoanAddRefundViewModel()
            : base(new LoanAddRefundView(), 3)
        {
            MaxNonInterestCosts = new MaxNonInterestCosts();
            _paymentCalculator = new PaymentCalculator(Global.Settings);
            // The command is enabled only for users holding the given role. PaymentDetailsCommand
            // follows DisableChangePayment, and SetScheme asks it to re-query after a scheme
            // change.
            DefinePaymentFormsCommand = new DelegateCommand(OnDefinePaymentForms, () => PrincipalHelper.Principal.IsInRole("613"));
            PaymentDetailsCommand = new DelegateCommand(OnPaymentDetails, () => !DisableChangePayment);
            ArrearsHeader = "Stan na dziś:";
        }

        /// <summary>
        /// The loan history must be set before the base Show runs OnInitialize, because
        /// initialization reads LoanHistory.Loan and LoanState. The stored state is only a starting
        /// value; setting Date later replaces it with a state computed for that date.
        /// </summary>
        public bool Show(LoanHistory loanHistory)
        {
            LoanHistory = loanHistory;
            LoanState = LoanHistory.State;
            return Show();
        }

        protected override void OnInitialize()
        {
            PaymentForms = Global.PaymentForms.Where(x => x.Return == 1).ToList();
            // Schemes must be loaded before Date is set, because the Date setter runs SetArrears,
            // which picks SelectedSchema from this list.
            Schemes = _configurationService.GetEventSchemes(Global.IdCompany, 1024, LoanHistory.Loan.Type);
            // Runs against the state stored in the loan history, before the Date assignment below
            // recalculates it.
            CalculateMaxNonInterestCosts();
            // Assigning Date triggers SetArrears, which recalculates the loan state for today and
            // chooses a scheme.
            Date = DateTime.Today;
            base.OnInitialize();
        }

        /// <summary>
        /// Validate takes a property, a predicate that describes the error case and a message. As
        /// used here, it returns true when the predicate does not hold, so each nested block runs
        /// only after the outer check passed.
        /// </summary>
        protected override bool OnValidate(int page)
        {
            if (page == 0)
            {
                // The number format is checked only when the scheme includes a payment. A
                // duplicate number is then either flagged as an error or replaced with the next
                // free number for the date, whichever the user chooses.
                if (PaymentAvailable && Validate(() => PaymentNo, x => !Number.IsValidNumber(x, SelectedSchema.NumberType,
                        SelectedSchema.NumberMinLength), "Brak lub nieprawidłowy format numeru spłaty"))
                {
                    if (_eventsService.ExistPaymentNo(new Number(PaymentNo, PaymentNoPrefix), Global.IdCompany))
                    {
                        // Declining keeps the number and forces an error on the field through an
                        // always-true predicate, so the page cannot advance.
                        if (!MessageBox.ShowQuestion("Spłata o podanym numerze już istnieje.\nCzy zmienić numer na kolejny?"))
                            Validate(() => PaymentNo, x => true, "Spłata o podanym numerze już istnieje");
                        else
                            PaymentNo = _eventsService.GetNextPaymentNumber(_date, SelectedSchema.NumberType, PaymentNoPrefix, Global.IdCompany).ToShortString();
                    }
                }

                // Applies the same duplicate handling to the refund number, using the scheme's
                // second numbering type and minimum length.
                if (RefundAvailable && Validate(() => RefundNo, x => !Number.IsValidNumber(x, SelectedSchema.NumberType2,
                        SelectedSchema.NumberMinLength2), "Brak lub nieprawidłowy format numeru spłaty"))
                {
                    if (_eventsService.ExistRefundNo(new Number(RefundNo, RefundNoPrefix), Global.IdCompany))
                    {
                        if (!MessageBox.ShowQuestion("Zwrot o podanym numerze już istnieje.\nCzy zmienić numer na kolejny?"))
                            Validate(() => RefundNo, x => true, "Zwrot o podanym numerze już istnieje");
                        else
                            RefundNo = _eventsService.GetNextRefundNumber(_date, SelectedSchema.NumberType2, RefundNoPrefix, Global.IdCompany).ToShortString();
                    }
                }

                // A scheme is required unless the wizard only changes the contract state.
                if (Validate(() => SelectedSchema, x => x == null && !OnlyChangeState, "Wybierz schemat operacji"))
                {
                    // Assumes the history holds at least one event. The operation date may equal
                    // the last event's date but may not precede it.
                    var lastEvent = LoanHistory.Events.Last();
                    if (Validate(() => Date, x => x < lastEvent.Date, string.Format("Data operacji nie może być wcześniejsza od {0}",
                        lastEvent.Date)) && Validate(() => RefundAmount, x => RefundAvailable && x <= 0, "Kwota zwrotu nadwyżki musi być większa od 0"))
                    {
                        // Checked only when the cost warning is enabled. It adds non-interest
                        // costs already paid, those in this payment and those from the preceding
                        // 120 days, then compares the sum with the computed maximum. Example: 300
                        // paid, 50 in this payment and 100 earlier, against a limit of 400, gives
                        // 450 > 400.
                        var maxNonInterestCostExceeded2 = (Global.Settings.MaxNonInterestCostsWarning != SalesWarning.Disabled)
                                                              && (TotalNonInterestCosts + MaxNonInterestCosts.CostsIn120Days) > MaxNonInterestCosts.CaclulatedCosts;
                        var message = string.Format("Łączne koszty pozaodsetkowe naliczone klientowi wynoszą: {0:N2} zł.\n Koszty te przekraczają wartość maksymalną: {1:N2} zł.\n\n Co chcesz teraz zrobić?",
                            (TotalNonInterestCosts + MaxNonInterestCosts.CostsIn120Days), MaxNonInterestCosts.CaclulatedCosts);

                        // When the limit is exceeded, the extra action opens the warning dialog.
                        // That dialog offers SetMaxNonInterestCosts as a way to cut the payment,
                        // and its last argument lets the user continue only when the setting is
                        // not a blockade.
                        if (!Validate(() => PaymentAmount, x => maxNonInterestCostExceeded2, message,
                            () => LoanMaxCostsWarningViewModel.Show(message, SetMaxNonInterestCosts, Global.Settings.MaxNonInterestCostsWarning != SalesWarning.Blocade)))
                            return false;

                        // These confirmations are asked only while the first page is shown, and
                        // answering no stops validation.
                        if (SelectedPage == 0 && PaymentAvailable && PaymentAmount <= 0 && !MessageBox.ShowQuestion("Wprowadzona kwota spłaty jest mniejsza lub równa zeru. \nCzy na pewno chcesz kontynuować?"))
                            return false;

                        // Example: arrears of 200 and a payment of 250 ask for confirmation.
                        // CreatePaymentEvent later clamps AfterPayment at zero for such a payment.
                        if (SelectedPage == 0 && PaymentAvailable && PaymentAmount > LoanState.Total.ToPay && !MessageBox.ShowQuestion("Wprowadzona kwota spłaty jest większa od łącznej kwoty zaległości. \nCzy na pewno chcesz kontynuować?"))
                            return false;

                        if (SelectedPage == 0 && RefundAvailable && RefundAmount <= 0 && !MessageBox.ShowQuestion("Wprowadzona kwota zwrotu nadwyżki jest mniejsza lub równa zeru. \nCzy na pewno chcesz kontynuować?"))
                            return false;
                    }
                }

                // The cash balance is compared only when the earlier checks left no error. In
                // Enabled mode the user may continue from the first page, and on later pages the
                // check passes without asking. Blocade always stops the operation.
                if (Global.Settings.BalanceWarning != BalanceWarning.Disabled && string.IsNullOrEmpty(Error))
                {
                    var balance = _eventsService.GetLastBalance(Global.IdCompany);
                    if (balance < RefundAmount)
                    {
                        var balanceWarning = string.Format("Kwota zwrotu jest większa od aktualnego salda kasy.\n(AKTUALNE SALDO: {0:N2} zł)",
                                         balance);

                        if (Global.Settings.BalanceWarning == BalanceWarning.Enabled && SelectedPage == 0)
                        {
                            if (!MessageBox.ShowQuestion(balanceWarning + "\nCzy na pewno chcesz kontynuować?"))
                                return false;
                        }
                        else if (Global.Settings.BalanceWarning == BalanceWarning.Blocade)
                        {
                            MessageBox.ShowMessage(balanceWarning + "\nNie można kontynuować operacji.");
                            return false;
                        }
                    }
                }
            }

            // The second page validates only the additional data panel.
            if (page == 1)
                Validate(() => OtherData, x => !x.RunValidation(), "Wprowadź inne dane");

            return base.OnValidate(page);
        }

        /// <summary>
        /// Either event may be null when the chosen scheme lacks that part. The contract state
        /// defaults to Sold and moves to Settled when nothing is left to settle.
        /// </summary>
        protected override bool OnSaving()
        {
            var payment = CreatePaymentEvent();
            var refund = CreateRefundEvent();
            var state = ContractStatus.Sold;

            if (OnlyChangeState)
                state = ContractStatus.Settled;
            else
            {
                // Example: 1000 left from the sale, a 700 payment, a 285 refund and a 15 fee leave
                // 0, so with every item sold the contract becomes settled. The 0.01 tolerance
                // absorbs rounding.
                var remainAmount = RemainFromSale - (payment?.TotalGross ?? 0) - (refund?.Amount ?? 0) - (refund?.SurplusFee ?? 0);
                // With a single refund-only scheme the arrears are not paid out of the sale money,
                // so they are deducted here as well.
                if (Schemes.Count == 1 && !SelectedSchema.IsSurplusRefundWithPayment && SelectedSchema.IsSurplusRefundWithRefund)
                    remainAmount -= LoanState.Total.ToPay;

                if (Loan.Things.All(x => x.Status == ThingStatus.Sold) && remainAmount <= 0.01m)
                    state = ContractStatus.Settled;
            }

            // The receipt is printed before anything is saved, and a printing failure aborts
            // saving. The receipt number is written onto the payment object, which is then passed
            // to AddSaleSettlement.
            if (Global.Settings.FiscalPrinterOperationType == FiscalPrinterOperationType.SalesAndPayments && Global.Settings.FiscalPrinter)
            {
                if (payment != null && !PrintFiscalReceipt(payment))
                    return false;
            }

            LoanHistory.Loan.Customer.Signature = GetCustomerSignature();

            var documents = new List<Document>();
            // Without a selected scheme there are no templates, so no printouts are generated.
            var checkedTemplates = SelectedSchema?.Templates.Where(x => x.IsChecked).ToList() ?? new List<Template>();

            if (checkedTemplates.Count > 0)
            {
                // Empty Payment and Refund objects are passed for missing events, so the code
                // generators always receive an instance. The loan codes use a history rebuilt with
                // the recalculated state rather than the stored one.
                ReportViewer.DoPrintout(viewer => viewer.AddPlainCodes(new PaymentCodes(Global.Settings, Global.PaymentForms).GetItemCodes(payment ?? new Payment()))
                                                      .AddPlainCodes(new RefundCodes().GetItemCodes(refund ?? new Refund()))
                                                      .AddPlainCodes(new LoanCodes(Global.Settings).GetItemCodes(new LoanHistory(LoanHistory.Events, LoanState)))
                                                      .AddTableCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions).GetTableCodes(LoanHistory.Loan.Things, false)).Generate(checkedTemplates, documents));
            }

            // Payment, refund, new state and generated documents go to the service in one call.
            // The balance display is refreshed afterwards because a refund can change the register
            // balance.
            _eventsService.AddSaleSettlement(Loan.Id, payment, refund, state, documents, OtherData.Schedule, PrincipalHelper.Identity.Name);
            MainWindowModel.Current.RefreshBalance();
            return base.OnSaving();
        }

        /// <summary>
        /// Fills the numbers and payment form from the scheme, then splits the sale proceeds.
        /// Example: with 1000 left and 700 refundable arrears, the payment is computed for 700 and
        /// the surplus is 300. A 5 percent after-sale fee then gives 15.00, and RefundAmount
        /// becomes 285.
        /// </summary>
        protected override void SetScheme()
        {
            if (SelectedSchema != null)
            {
                PaymentNoPrefix = SelectedSchema.NumberPrefix;
                // A number is pre-filled only when the scheme defines a numbering type; otherwise
                // the field is cleared.
                PaymentNo = SelectedSchema.NumberType != null ? _eventsService.GetNextPaymentNumber(_date, SelectedSchema.NumberType, PaymentNoPrefix, Global.IdCompany).ToShortString() : null;
                RefundNoPrefix = SelectedSchema.NumberPrefix2;
                RefundNo = SelectedSchema.NumberType2 != null ? _eventsService.GetNextRefundNumber(_date, SelectedSchema.NumberType2, RefundNoPrefix, Global.IdCompany).ToShortString() : null;
                RefundPaymentForm = PaymentForms.FirstOrDefault(x => x.Id == SelectedSchema.IdPaymentForm);
            }

            // A setting decides whether late payment fees count toward the arrears covered from
            // the sale.
            var refundable = Global.Settings.IncludeLatePaymentFeeForSurplus ? LoanState.Total.ToPay : LoanState.TotalWithoutLatePaymentFee.ToPay;
            _paymentAmounts = _paymentCalculator.GetAmounts(LoanState, Math.Min(RemainFromSale, refundable), true);
            // Assigned to the field rather than the property, so the PaymentAmount setter does not
            // re-split the amount with the scheme's ending flag. The change is therefore announced
            // by hand.
            _paymentAmount = _paymentAmounts.Total;
            OnPropertyChanged(() => PaymentAmount);

            // SurplusAmount must be set before RefundFeeAmount, because the fee setter derives
            // RefundAmount from the current surplus.
            SurplusAmount = Math.Max(0, RemainFromSale - refundable);
            // The fee is a percentage of the surplus, rounded to cents away from zero. A missing
            // fee rate counts as zero.
            RefundFeeAmount = Math.Round(0.01m * (Loan.PawnsAfterSaleFee ?? 0) * _surplusAmount, 2, MidpointRounding.AwayFromZero);

            // These read-only properties depend on the scheme, so bindings are told to read them
            // again.
            OnPropertyChanged(() => DisableRefundDate);
            OnPropertyChanged(() => DisableChangePayment);
            OnPropertyChanged(() => ShowMaxNonInterestCostsForPayment);
            OnPropertyChanged(() => PaymentAvailable);
            OnPropertyChanged(() => RefundAvailable);

            PaymentDetailsCommand.RaiseCanExecuteCommand();
        }

        public LoanHistory LoanHistory { get; set; }

        public Loan Loan { get { return LoanHistory.Loan; } }

        public LoanState LoanState
        {
            get { return _loanState; }
            set { SetProperty(ref _loanState, value, () => LoanState); }
        }

        public string ArrearsHeader
        {
            get { return _arrearsHeader; }
            set { SetProperty(ref _arrearsHeader, value, () => ArrearsHeader); }
        }

        public DateTime Date
        {
            get { return _date; }
            set
            {
                // Every date change recalculates the arrears, the scheme and the cost limits
                // through SetArrears, so the date must be set after LoanHistory and Schemes.
                SetProperty(ref _date, value, () => Date);
                SetArrears();
            }
        }

        #region Payment

        /// <summary>
        /// False while no scheme is selected.
        /// </summary>
        public bool PaymentAvailable => SelectedSchema?.IsSurplusRefundWithPayment ?? false;

        public string PaymentNoPrefix
        {
            get { return _paymentNoPrefix; }
            set { SetProperty(ref _paymentNoPrefix, value, () => PaymentNoPrefix); }
        }

        public string PaymentNo
        {
            get { return _paymentNo; }
            set { SetProperty(ref _paymentNo, value, () => PaymentNo); }
        }

        public decimal PaymentAmount
        {
            get { return _paymentAmount; }
            set
            {
                SetProperty(ref _paymentAmount, value, () => PaymentAmount);
                // Typing an amount re-splits it over the loan components. This reads
                // SelectedSchema, so a scheme must already be selected.
                _paymentAmounts = _paymentCalculator.GetAmounts(LoanState, PaymentAmount, SelectedSchema.IsEndingPayment);
                MaxNonInterestCostsAmount = MaxNonInterestCosts.MaxCosts;
            }
        }

        public bool DisableChangePayment => !PrincipalHelper.Principal.IsInRole("34");

        public MaxNonInterestCosts MaxNonInterestCosts { get; set; }

        /// <summary>
        /// Adds costs already paid to those in the pending payment. MaxOtherCostsWarning decides
        /// which kinds of cost are counted.
        /// </summary>
        public decimal TotalNonInterestCosts
        {
            get
            {
                var totalRefundable = Global.Settings.MaxOtherCostsWarning != SalesWarning.Disabled;
                return LoanState.GetNonInterestCosts(totalRefundable).Paid + _paymentAmounts.GetNonInterestCosts(totalRefundable);
            }
        }

        public decimal MaxNonInterestCostsAmount
        {
            get { return _maxNonInterestCostsAmount; }
            set
            {
                SetProperty(ref _maxNonInterestCostsAmount, value, () => MaxNonInterestCostsAmount);
                OnPropertyChanged(() => MaxNonInterestCostsExceeded2);
            }
        }

        /// <summary>
        /// Makes the same comparison as OnValidate, but without checking whether the warning is
        /// disabled.
        /// </summary>
        public bool MaxNonInterestCostsExceeded2 => (TotalNonInterestCosts + MaxNonInterestCosts.CostsIn120Days) > MaxNonInterestCosts.CaclulatedCosts;

        public bool ShowMaxNonInterestCosts => Global.Settings.MaxNonInterestCostsWarning != SalesWarning.Disabled;

        public bool ShowMaxNonInterestCostsForPayment => ShowMaxNonInterestCosts && (SelectedSchema?.IsEndingPayment ?? false);
        #endregion

        /// <summary>
        /// Money from the sale not yet refunded, measured gross or net according to the setting.
        /// </summary>
        public decimal RemainFromSale { get { return LoanState.Sale.Remain(Global.Settings.CalculateSurplusFromSaleNet); } }

        /// <summary>
        /// GrossIndex and NetIndex swap between 1 and 2 when the surplus is calculated from net
        /// sale values.
        /// </summary>
        public int GrossIndex { get { return Global.Settings.CalculateSurplusFromSaleNet != AmountType.Net ? 1 : 2; } }

        public int NetIndex { get { return Global.Settings.CalculateSurplusFromSaleNet != AmountType.Net ? 2 : 1; } }

        /// <summary>
        /// True only for loans under the new regulations, after the due date, and when late payment
        /// fees count toward the surplus.
        /// </summary>
        public bool ShowLatePayment => Loan.NewRegulations && Date > Loan.DueDate && Global.Settings.IncludeLatePaymentFeeForSurplus;

        #region Refund

        public bool RefundAvailable => SelectedSchema?.IsSurplusRefundWithRefund ?? false;

        /// <summary>
        /// The refund date is locked when a payment accompanies the refund, because both events
        /// share Date.
        /// </summary>
        public bool DisableRefundDate => DisableNumberAndDate || PaymentAvailable;

        public string RefundNoPrefix
        {
            get { return _refundNoPrefix; }
            set { SetProperty(ref _refundNoPrefix, value, () => RefundNoPrefix); }
        }

        public string RefundNo
        {
            get { return _refundNo; }
            set { SetProperty(ref _refundNo, value, () => RefundNo); }
        }

        public PaymentForm RefundPaymentForm
        {
            get { return _refundPaymentForm; }
            set { SetProperty(ref _refundPaymentForm, value, () => RefundPaymentForm); }
        }

        public decimal RefundAmount
        {
            get { return _refundAmount; }
            set { SetProperty(ref _refundAmount, value, () => RefundAmount); }
        }

        public decimal RefundFeeAmount
        {
            get { return _refundFeeAmount; }
            set
            {
                SetProperty(ref _refundFeeAmount, value, () => RefundFeeAmount);
                // Setting the fee also rewrites RefundAmount as surplus minus fee. Setting
                // RefundAmount directly does not touch the fee.
                RefundAmount = SurplusAmount - RefundFeeAmount;
            }
        }

        public decimal SurplusAmount
        {
            get { return _surplusAmount; }
            set { SetProperty(ref _surplusAmount, value, () => SurplusAmount); }
        }

        public string ExternalNo
        {
            get { return _externalNo; }
            set { SetProperty(ref _externalNo, value, () => ExternalNo); }
        }

        public bool DisablePaymentForm => !PrincipalHelper.Principal.IsInRole("36");

        public bool DisableChangeRefund => !PrincipalHelper.Principal.IsInRole("56");
        #endregion

        /// <summary>
        /// SetArrears sets this when no scheme matches but the contract can be closed without any
        /// payment or refund.
        /// </summary>
        public bool OnlyChangeState { get; set; }

        public IList<PaymentForm> PaymentForms
        {
            get { return _paymentForms; }
            set { SetProperty(ref _paymentForms, value, () => PaymentForms); }
        }

        #region Payment forms

        public DelegateCommand DefinePaymentFormsCommand { get; set; }

        /// <summary>
        /// After the forms are edited, the list is reloaded with the same return filter and the
        /// scheme's default refund form is looked up again. It becomes null if that form no longer
        /// exists.
        /// </summary>
        private void OnDefinePaymentForms()
        {
            var viewModel = new DefinePaymentFormsViewModel();
            if (viewModel.Show())
            {
                PaymentForms = viewModel.OriginPaymentForms.Where(x => x.Return == 1).ToList();
                RefundPaymentForm = PaymentForms.FirstOrDefault(x => x.Id == SelectedSchema.IdPaymentForm);
            }
        }
        #endregion

        #region Payment details

        public DelegateCommand PaymentDetailsCommand { get; set; }

        /// <summary>
        /// The details dialog lets the user set each component, and the calculator rebuilds the
        /// split from them. The total is written to the field, bypassing the PaymentAmount setter,
        /// so the edited split is kept.
        /// </summary>
        private void OnPaymentDetails()
        {
            var viewModel = new PaymentDetailsViewModel();
            if (viewModel.Show(Loan, LoanState, _paymentAmounts))
            {
                _paymentAmounts = _paymentCalculator.GetAmounts(LoanState, viewModel.Amount, viewModel.Interest, viewModel.InitialFee, viewModel.Charges, viewModel.FixedCosts, viewModel.LatePaymentFee);

                _paymentAmount = _paymentAmounts.Total;
                OnPropertyChanged(() => PaymentAmount);
            }
        }

        #endregion

        /// <summary>
        /// Returns null when the scheme has no payment part. Amounts come from the current split.
        /// AfterPayment is what is still owed, clamped at zero: 200 owed and 250 paid gives 0.
        /// </summary>
        private Payment CreatePaymentEvent()
        {
            if (!PaymentAvailable)
                return null;

            var payment = new Payment
                              {
                                  IdContract = Loan.Id,
                                  Schema = SelectedSchema,
                                  Date = Date,
                                  PaymentNo = new Number(PaymentNo, PaymentNoPrefix),
                                  RegDescription = string.Format("Spł. pożyczki - {0}", Loan.ContractNo),
                                  Description = OtherData.AdditionalInfo,
                                  Loan = _paymentAmounts.Loan,
                                  InterestNet = _paymentAmounts.InterestNet,
                                  InterestVat = _paymentAmounts.InterestVat,
                                  InterestVatRate = _paymentAmounts.InterestOriginVatRate,
                                  InitialFeeNet = _paymentAmounts.InitialFeeNet,
                                  InitialFeeVat = _paymentAmounts.InitialFeeVat,
                                  InitialFeeVatRate = _paymentAmounts.InitialFeeOriginVatRate,
                                  ChargesNet = _paymentAmounts.ChargesNet,
                                  ChargesVat = _paymentAmounts.ChargesVat,
                                  ChargesVatRate = _paymentAmounts.ChargesOriginVatRate,
                                  FixedCostsNet = _paymentAmounts.FixedCostsNet,
                                  FixedCostsVat = _paymentAmounts.FixedCostsVat,
                                  FixedCostsVatRate = _paymentAmounts.FixedCostsOriginVatRate,
                                  LatePaymentFeeNet = _paymentAmounts.LatePaymentFeeNet,
                                  LatePaymentFeeVat = _paymentAmounts.LatePaymentFeeVat,
                                  LatePaymentFeeVatRate = _paymentAmounts.LatePaymentFeeOriginVatRate,
                                  AfterPayment = Math.Max(0, LoanState.Total.ToPay - PaymentAmount),
                                  AfterPaymentLoan = Math.Max(0, LoanState.Amount.ToPay - _paymentAmounts.Loan),
                                  PaymentForm = 20,
                                  PaymentFormId = 0,
                                  PaymentDate = Date,
                                  Balance = 0
                              };
            // Stamps the event with the user symbol from the other-data page before it is
            // returned.
            payment.SetIdentityData(OtherData.UserSymbol);
            return payment;
        }

        /// <summary>
        /// Returns null when the scheme has no refund part. The refund records the surplus, the fee
        /// and the net amount actually paid out.
        /// </summary>
        private Refund CreateRefundEvent()
        {
            if (!RefundAvailable)
                return null;

            var refund = new Refund
                             {
                                 IdContract = Loan.Id,
                                 Schema = SelectedSchema,
                                 Date = Date,
                                 RefundNo = new Number(RefundNo, RefundNoPrefix),
                                 RegDescription = string.Format("Zwr. nadwyżki - {0}", Loan.ContractNo),
                                 Description = OtherData.AdditionalInfo,
                                 Amount = RefundAmount,
                                 Surplus = SurplusAmount,
                                 SurplusFee = RefundFeeAmount
                             };
            // Records the arrears using the same late-fee rule as SetScheme.
            refund.LoanArrears = Global.Settings.IncludeLatePaymentFeeForSurplus ? LoanState.Total.ToPay : LoanState.TotalWithoutLatePaymentFee.ToPay;
            refund.FromGrossValue = Global.Settings.CalculateSurplusFromSaleNet == AmountType.Net;
            refund.Sale = Global.Settings.CalculateSurplusFromSaleNet == AmountType.Net ? LoanState.Sale.SaleAmount : LoanState.Sale.SaleAmountNet;
            refund.SaleSettled = LoanState.Sale.RefundedAmount;
            refund.ExternalNo = ExternalNo;
            refund.PaymentForm = RefundPaymentForm.Type;
            // When the payment form affects the register, the refund lowers the balance by the
            // amount paid out.
            refund.Balance = RefundPaymentForm.SetBalance ? -RefundAmount : 0;
            refund.SetIdentityData(OtherData.UserSymbol);
            return refund;
        }

        /// <summary>
        /// Recomputes the loan state for Date and picks a scheme that matches what the sale money
        /// covers. Example: 200 in arrears with 500 left prefers a scheme with both a payment and a
        /// refund. No arrears with 300 left picks refund-only, and 150 left against 200 owed picks
        /// payment-only.
        /// </summary>
        private void SetArrears()
        {
            ArrearsHeader = string.Format("Stan na{0}", Date.Date == DateTime.Today ? " dziś:" : ": " + Date.ToShortDateString());
            var calculator = new LoanStateCalculator(Global.Settings);
            LoanState = calculator.Calculate(Date, LoanHistory.Events);

            if (LoanState.Total.ToPay > 0 && RemainFromSale > LoanState.Total.ToPay)
            {
                SelectedSchema =
                    Schemes.FirstOrDefault(x => x.IsSurplusRefundWithPayment && x.IsSurplusRefundWithRefund);
                // Falls back to any scheme that has at least one of the two parts.
                if (SelectedSchema == null)
                    SelectedSchema =
                        Schemes.FirstOrDefault(x => x.IsSurplusRefundWithPayment || x.IsSurplusRefundWithRefund);
            }
            else if (LoanState.Total.ToPay == 0 && RemainFromSale > 0)
            {
                SelectedSchema = Schemes.FirstOrDefault(x => !x.IsSurplusRefundWithPayment && x.IsSurplusRefundWithRefund);
            }
            else
                SelectedSchema = Schemes.FirstOrDefault(x => x.IsSurplusRefundWithPayment && !x.IsSurplusRefundWithRefund);

            // With no matching scheme, the wizard may only close the contract. That needs every
            // item sold and at most 0.01 left, after subtracting the arrears when the only scheme
            // is refund-only.
            if (SelectedSchema == null)
            {
                var remainAmount = RemainFromSale;
                if (Schemes.Count == 1)
                {
                    if (Schemes.Any(s => !s.IsSurplusRefundWithPayment && s.IsSurplusRefundWithRefund))
                        remainAmount -= LoanState.Total.ToPay;
                }

                OnlyChangeState = Loan.Things.All(x => x.Status == ThingStatus.Sold) && remainAmount <= 0.01m;
            }

            // The limit inputs are refreshed for the new date and state, then MaxCosts is read
            // into the bound amount.
            var totalRefundable = Global.Settings.MaxOtherCostsWarning != SalesWarning.Disabled;

            MaxNonInterestCosts.ContractDate = Loan.Date;
            MaxNonInterestCosts.CalculateInFirsDay = Loan.InterestInFirstDay;
            MaxNonInterestCosts.Limits = Loan.Limits;
            MaxNonInterestCosts.DueDate = Loan.DueDate;
            // The reference date is that of the last payment marked as final, or the operation
            // date if there is none.
            MaxNonInterestCosts.Date = LoanHistory.Events.OfType<Payment>().Where(x => x.LastPayment).LastOrDefault()?.Date ?? Date;
            MaxNonInterestCosts.CurrentLoanCosts = LoanState.GetNonInterestCosts(totalRefundable).Due;
            MaxNonInterestCostsAmount = MaxNonInterestCosts.MaxCosts;
        }

        private void SetRefundAmounts()
        {
            SurplusAmount = Math.Max(0, RemainFromSale - _paymentAmount);
            RefundFeeAmount = Math.Round(0.01m * (Loan.PawnsAfterSaleFee ?? 0) * _surplusAmount, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Callback for the cost-limit dialog. It keeps the loan and interest parts and recomputes
        /// the rest so that total non-interest costs fit the limit. Example: a limit of 500, with
        /// 100 in the prior 120 days and 150 already paid, leaves 250.
        /// </summary>
        private void SetMaxNonInterestCosts()
        {
            var totalRefundable = Global.Settings.MaxOtherCostsWarning != SalesWarning.Disabled;
            var totalCostAmount = MaxNonInterestCosts.CaclulatedCosts - MaxNonInterestCosts.CostsIn120Days - LoanState.GetNonInterestCosts(totalRefundable).Paid;

            // Unless overpaid costs may be settled automatically, a negative remainder becomes 0;
            // for example, 300 - 0 - 350 = -50 becomes 0.
            if (!Global.Settings.AutoSettleOverpaid)
                totalCostAmount = Math.Max(0, totalCostAmount);

            // Fixed costs are passed as null when all refundable costs are counted; otherwise the
            // current fixed costs are kept.
            _paymentAmounts = _paymentCalculator.GetAmounts(
                LoanState,
                _paymentAmounts.Loan,
                _paymentAmounts.Interest,
                totalCostAmount,
                totalRefundable
                    ? (decimal?)null
                    : _paymentAmounts.FixedCosts);

            _paymentAmount = _paymentAmounts.Total;
            OnPropertyChanged(() => PaymentAmount);
        }

        /// <summary>
        /// The regulation flag and limits are set even when the warning is disabled. The remaining
        /// inputs are filled only when it is enabled.
        /// </summary>
        private void CalculateMaxNonInterestCosts()
        {
            MaxNonInterestCosts.NewRegulations = Loan.NewRegulations;
            MaxNonInterestCosts.Limits = Loan.Limits;

            if (Global.Settings.MaxNonInterestCostsWarning == SalesWarning.Disabled)
                return;

            var totalRefundable = Global.Settings.MaxOtherCostsWarning != SalesWarning.Disabled;

            MaxNonInterestCosts.CurrentLoan = Loan.Amount;
            MaxNonInterestCosts.CurrentLoanCosts = LoanState.GetNonInterestCosts(totalRefundable).Due;
            MaxNonInterestCosts.FirstLoanIn120DaysInfo = string.Empty;

            var costsIn120days = 0m;
            var contractNo = Loan.ContractNo.ToString();
            MaxNonInterestCosts.CostsIn120Days += costsIn120days;
            // The info text is set only when the contract number renders as a non-empty string.
            if (!string.IsNullOrEmpty(contractNo))
                MaxNonInterestCosts.CostsIn120DaysInfo = string.Format("Koszty dotyczą: {0}", contractNo);

            MaxNonInterestCosts.ContractDate = Loan.Date;
            MaxNonInterestCosts.CalculateInFirsDay = Loan.InterestInFirstDay;
            MaxNonInterestCosts.Limits = Loan.Limits;
            MaxNonInterestCosts.DueDate = Loan.DueDate;
            MaxNonInterestCosts.Date = LoanHistory.Events.OfType<Payment>().Where(p => p.LastPayment).LastOrDefault()?.Date ?? Date;

            MaxNonInterestCostsAmount = MaxNonInterestCosts.MaxCosts;
        }

        /// <summary>
        /// Builds one receipt line for each fee component of at least 0.01 gross; the loan
        /// principal gets no line. With no lines, nothing is printed and true is returned.
        /// </summary>
        private bool PrintFiscalReceipt(Payment payment)
        {
            try
            {
                var items = new List<ReceiptItem>();

                if (payment.InitialFeeGross >= 0.01m)
                {
                    items.Add(new ReceiptItem
                    {
                        Name = Global.Settings.InitialFeeFiscalDesc,
                        Quantity = 1,
                        Unit = "szt.",
                        Price = payment.InitialFeeGross,
                        VAT = Global.Settings.VatInitialFee
                    });
                }

                if (payment.InterestGross >= 0.01m)
                {
                    items.Add(new ReceiptItem
                    {
                        Name = Global.Settings.InterestFiscalDesc,
                        Quantity = 1,
                        Unit = "szt.",
                        Price = payment.InterestGross,
                        VAT = Global.Settings.VatInterest
                    });
                }

                if (payment.ChargesGross >= 0.01m)
                {
                    items.Add(new ReceiptItem
                    {
                        Name = Global.Settings.ChargesFiscalDesc,
                        Quantity = 1,
                        Unit = "szt.",
                        Price = payment.ChargesGross,
                        VAT = Global.Settings.VatCharges
                    });
                }

                if (payment.FixedCostsGross >= 0.01m)
                {
                    items.Add(new ReceiptItem
                    {
                        Name = Global.Settings.FixedCostsFiscalDesc,
                        Quantity = 1,
                        Unit = "szt.",
                        Price = payment.FixedCostsGross,
                        VAT = Global.Settings.VatFixedCosts
                    });
                }

                if (payment.LatePaymentFeeGross >= 0.01m)
                {
                    items.Add(new ReceiptItem
                    {
                        Name = Global.Settings.LatePaymentFeeFiscalDesc,
                        Quantity = 1,
                        Unit = "szt.",
                        Price = payment.LatePaymentFeeGross,
                        VAT = Global.Settings.VatLatePaymentFee
                    });
                }

                if (items.Count > 0)
                {
                    // The printer is disposed after use. The receipt carries the customer's tax id
                    // when present, and the payment form is cast to the printer's payment type.
                    using (var printer = FiscalPrinterManager.GetPrinter(Global.Settings))
                    {
                        printer.Initialize();

                        var receipt = new Receipt(items, payment.IdCompany,
                            payment.UserSymbol, string.Format("umowa: {0}", Loan.ContractNo),
                            Loan.Customer?.Nip, (PaymentType)payment.PaymentForm
                        );

                        var receiptResult = printer.Receipt(receipt);
                        payment.FiscalReceiptNo = receiptResult.ReceiptNo;
                        payment.FiscalNipPrinted = receiptResult.NipPrinted;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                // Any failure is shown to the user and reported as false, which makes OnSaving
                // stop before anything is saved.
                MessageBox.ShowError("Błąd podczas drukowania paragonu fiskalnego.", e);
                return false;
            }
        }
    }
}
