/*
 * Records one operation on a running loan, chosen by the type given to Show: a payment, a
 * prolongation, an agreement or a cancellation. OnInitialize loads the event schemes for that type
 * and the loan's type, then calls SetState. SetState computes the debt on Date through
 * LoanStateCalculator, proposes a new due date and fills Amount. A date change reruns the state
 * and the number, and SetScheme reruns the number and the amount. OnSaving builds a Payment, a
 * Prolongate or both, decides the loan's new status and passes them with the printed documents to
 * AddPayment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Gui.View.Contracts;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Reports;

namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    /// <summary>
    /// Payment, prolongation, agreement or cancellation of a loan; the operation is the
    /// type its callers pass: 1 payment, 2 prolongation, 8 agreement, 16 cancellation. The loan's
    /// state on the chosen date comes from the model's LoanStateCalculator; the event goes to
    /// IEventsService.AddPayment with the status the loan takes.
    /// </summary>
    public class LoanAddPaymentViewModel : EventWizardDialogModel<EventScheme>
    {
        /// <summary>
        /// Type takes one of these values, and it is also passed to GetEventSchemes to pick the
        /// schemes for the operation.
        /// </summary>
        public const int PAYMENT = 1;
        public const int PROLONGATE = 2;
        public const int AGREEMENT = 8;
        public const int CANCEL = 16;

        private DateTime _date;
        private DateTime _dueDate;
        private string _numberPrefix;
        private string _paymentNo;
        private decimal _amount;
        private LoanState _state;

        public LoanAddPaymentViewModel() : base(new LoanAddPaymentView(), 3)
        {
            SpendMoney = new Common.SpendMoney();
            ProlongateDetailsCommand = new DelegateCommand(OnProlongateDetails);
        }

        public int Type { get; private set; }

        public LoanHistory LoanHistory { get; private set; }

        public Loan Loan => LoanHistory.Loan;

        public bool Show(LoanHistory history, int type)
        {
            LoanHistory = history;
            Type = type;
            // Set on the field, because the Date setter would run SetState and SetNumber before
            // OnInitialize has loaded the schemes.
            _date = DateTime.Today;
            return Show();
        }

        protected override void OnInitialize()
        {
            Schemes = _configurationService.GetEventSchemes(Global.IdCompany, Type, Loan.Type);
            // The default scheme is taken first, otherwise the first one. When there is none,
            // SelectedSchema stays null, which page 0 validation reports.
            SelectedSchema = Schemes.FirstOrDefault(x => x.IsDefault) ?? Schemes.FirstOrDefault();
            SetState();
            base.OnInitialize();
        }

        /// <summary>
        /// Any type other than 1, 2 and 8 is titled as a cancellation.
        /// </summary>
        public string Title => Type == PAYMENT ? "Spłata pożyczki" : Type == PROLONGATE ? "Prolongata pożyczki" : Type == AGREEMENT ? "Ugoda" : "Anulowanie umowy";

        /// <summary>
        /// An agreement is handled as a prolongation: it asks for a new due date, and its amount
        /// defaults to the costs.
        /// </summary>
        public bool IsProlongation => Type == PROLONGATE || Type == AGREEMENT;

        public bool IsCancel => Type == CANCEL;

        public DateTime Date
        {
            get { return _date; }
            set
            {
                SetProperty(ref _date, value, () => Date);
                SetState();
                // The number is drawn again because GetNextPaymentNumber depends on the date.
                SetNumber();
            }
        }

        /// <summary>New due date of a prolongation or agreement.</summary>
        public DateTime DueDate
        {
            get { return _dueDate; }
            set { SetProperty(ref _dueDate, value, () => DueDate); }
        }

        public string NumberPrefix
        {
            get { return _numberPrefix; }
            set { SetProperty(ref _numberPrefix, value, () => NumberPrefix); }
        }

        public string PaymentNo
        {
            get { return _paymentNo; }
            set { SetProperty(ref _paymentNo, value, () => PaymentNo); }
        }

        /// <summary>Amount the customer pays now.</summary>
        public decimal Amount
        {
            get { return _amount; }
            set
            {
                SetProperty(ref _amount, value, () => Amount);
                // Keeps the change calculation on the amount due whenever Amount is set, including
                // by SetAmount.
                SpendMoney.ToPay = value;
            }
        }

        public LoanState State
        {
            get { return _state; }
            set { SetProperty(ref _state, value, () => State); }
        }

        /// <summary>Change to give back from what the customer hands over.</summary>
        public Common.SpendMoney SpendMoney { get; private set; }

        public DelegateCommand ProlongateDetailsCommand { get; private set; }

        /// <summary>The loan that runs on after the prolongation and the costs paid for it.</summary>
        private void OnProlongateDetails()
        {
            var amounts = GetAmounts();
            // The capital that runs on is the capital owed less the capital part of this amount.
            // The costs shown are what this amount pays toward them.
            new ProlongateDetailsViewModel().Show(State.Amount.ToPay - amounts.Loan, "Pożyczka po prolongacie", amounts.TotalCosts,
                "Koszty zapłacone", $"Nowy termin spłaty: {DueDate:d}");
        }

        /// <summary>The amount paid split over what is due in the settlement order of the settings.</summary>
        private PaymentAmounts GetAmounts() => new PaymentCalculator(Global.Settings).GetAmounts(State, Amount, SelectedSchema?.IsEndingPayment ?? false);

        /// <summary>
        /// The last instalment that the capital paid, this payment's share included, covers in
        /// full (0 when none is); null for a loan without instalments.
        /// </summary>
        private int? GetInstallmentNo(decimal loan)
        {
            // A loan without instalments has no instalment number.
            if (!Loan.Installments.Any())
                return null;
            var paid = State.Amount.Paid + loan;
            decimal capital = 0;
            // The closure adds to capital as TakeWhile walks the instalments in order, so each
            // instalment is compared with a running sum. Example: three instalments of 100
            // capital, with 150 paid before and 60 now, give 210. The sums 100 and 200 pass and
            // 300 stops, so 2 is returned. With under 100 paid, nothing passes and LastOrDefault
            // gives 0.
            return Loan.Installments.TakeWhile(x => (capital += x.CapitalInstallment) <= paid).Select(x => x.Number).LastOrDefault();
        }

        protected override void SetScheme()
        {
            // A scheme change draws that scheme's prefix and next number and resets Amount to the
            // default for the type.
            SetNumber();
            SetAmount();
        }

        private void SetNumber()
        {
            if (SelectedSchema == null)
                return;
            NumberPrefix = SelectedSchema.NumberPrefix;
            // The next number depends on the date, the scheme's numbering type and prefix, and the
            // company.
            PaymentNo = _eventsService.GetNextPaymentNumber(Date, SelectedSchema.NumberType, NumberPrefix, Global.IdCompany).ToShortString();
        }

        private void SetState()
        {
            State = new LoanStateCalculator(Global.Settings).Calculate(Date, LoanHistory.Events);
            // Days below 1 are raised to 1, so the new due date always lies after its base. The
            // base is the later of the current due date and the operation date. With Days 30, an
            // operation before the due date gives the due date plus 30, while an operation on an
            // overdue loan counts from the operation date.
            var days = Math.Max(1, Loan.Days);
            DueDate = (Loan.DueDate > Date ? Loan.DueDate : Date).AddDays(days);
            SetAmount();
        }

        /// <summary>A payment takes everything due, a prolongation the costs, a cancellation nothing.</summary>
        private void SetAmount()
        {
            // State is null until SetState first runs, and SetScheme can reach this method before
            // then.
            if (State == null)
                return;
            Amount = IsCancel ? 0 : IsProlongation ? State.TotalCosts.ToPay : State.Total.ToPay;
        }

        protected override bool OnValidate(int page)
        {
            if (page == 0)
            {
                Validate(() => SelectedSchema, x => x == null, "Wybierz rodzaj operacji");
                // A number is required only when money is paid, and its uniqueness is checked only
                // after its format passes.
                if (SelectedSchema != null && Amount > 0 && Validate(() => PaymentNo, x => !Number.IsValidNumber(x, SelectedSchema.NumberType, SelectedSchema.NumberMinLength), "Brak lub nieprawidłowy format numeru"))
                    Validate(() => PaymentNo, x => _eventsService.ExistPaymentNo(new Number(x, NumberPrefix), Global.IdCompany), "Spłata o podanym numerze już istnieje");
                var lastEvent = LoanHistory.Events.Last();
                Validate(() => Date, x => x < lastEvent.Date, $"Data operacji nie może być wcześniejsza od {lastEvent.Date:d}");
                // The amount may not be negative or exceed everything owed on the date.
                Validate(() => Amount, x => x < 0 || x > State.Total.ToPay, "Nieprawidłowa kwota wpłaty");
                if (IsProlongation)
                    Validate(() => DueDate, x => x <= Loan.DueDate, "Nowy termin spłaty musi być późniejszy od obecnego");
            }
            if (page == 1)
                Validate(() => OtherData, x => !x.RunValidation(), "Wprowadź inne dane");
            return base.OnValidate(page);
        }

        private Payment BuildPayment()
        {
            var number = new Number(PaymentNo, NumberPrefix);
            var amounts = GetAmounts();
            var payment = new Payment
            {
                IdContract = Loan.Id,
                IdCompany = Global.IdCompany,
                Schema = SelectedSchema,
                IdSchema = SelectedSchema.Id,
                Date = Date,
                PaymentDate = Date,
                PaymentNo = number,
                PaymentForm = SelectedSchema.IdPaymentForm,
                RegDescription = $"{Title} - {Loan.ContractNo}",
                Description = OtherData.AdditionalInfo,
                Balance = Amount,
                Loan = amounts.Loan,
                InterestNet = amounts.InterestNet,
                InterestVat = amounts.InterestVat,
                InterestVatRate = amounts.InterestOriginVatRate,
                InitialFeeNet = amounts.InitialFeeNet,
                InitialFeeVat = amounts.InitialFeeVat,
                InitialFeeVatRate = amounts.InitialFeeOriginVatRate,
                ChargesNet = amounts.ChargesNet,
                ChargesVat = amounts.ChargesVat,
                ChargesVatRate = amounts.ChargesOriginVatRate,
                FixedCostsNet = amounts.FixedCostsNet,
                FixedCostsVat = amounts.FixedCostsVat,
                FixedCostsVatRate = amounts.FixedCostsOriginVatRate,
                LatePaymentFeeNet = amounts.LatePaymentFeeNet,
                LatePaymentFeeVat = amounts.LatePaymentFeeVat,
                LatePaymentFeeVatRate = amounts.LatePaymentFeeOriginVatRate
            };
            // Example: 1200 owed and 1200 paid leave AfterPayment at 0, which OnSaving turns into
            // archiving the loan.
            payment.AfterPayment = State.Total.ToPay - Amount;
            // Capital left after this payment's capital share.
            payment.AfterPaymentLoan = State.Amount.ToPay - payment.Loan;
            return payment;
        }

        protected override bool OnSaving()
        {
            // A prolongation or agreement with nothing paid saves no payment. A payment or a
            // cancellation always has one, even when a cancellation's amount is 0.
            var payment = Amount > 0 || !IsProlongation ? BuildPayment() : null;
            Prolongate prolongate = null;
            // The capital that runs on after a prolongation: the capital owed less the capital
            // paid now, or all of it when nothing is paid.
            var prolongatedLoan = State.Amount.ToPay - (payment?.Loan ?? 0);
            // Only a prolongation or agreement creates a Prolongate. Its rates and fee types come
            // from the scheme where the scheme sets them, otherwise from the loan.
            if (IsProlongation)
                prolongate = new Prolongate
                {
                    IdContract = Loan.Id,
                    IdCompany = Global.IdCompany,
                    Schema = SelectedSchema,
                    IdSchema = SelectedSchema.Id,
                    Date = Date,
                    DueDate = DueDate,
                    Amount = prolongatedLoan,
                    ProlongateLoan = prolongatedLoan,
                    InitialFeeType = SelectedSchema.InitialFeeType ?? Loan.InitialFeeType,
                    InitialFeeRate = SelectedSchema.InitialFeeRate ?? Loan.InitialFeeRate,
                    InterestRate = SelectedSchema.InterestRate ?? Loan.InterestRate,
                    OverdueInterestRate = SelectedSchema.OverdueInterestRate ?? Loan.OverdueInterestRate,
                    ChargesType = SelectedSchema.ChargesType ?? Loan.ChargesType,
                    ChargesRate = SelectedSchema.ChargesRate ?? Loan.ChargesRate,
                    Costs = State.TotalCosts.ToPay,
                    Total = State.Total.ToPay,
                    RegDescription = $"{Title} - {Loan.ContractNo}"
                };

            // Repaid in full or cancelled closes the loan; anything else keeps it running.
            var status = IsCancel ? ContractStatus.Canceled
                : payment != null && payment.AfterPayment <= 0 ? ContractStatus.Archived
                : ContractStatus.Active;

            // Identity data is set only on the objects that exist.
            payment?.SetIdentityData(OtherData.UserSymbol);
            prolongate?.SetIdentityData(OtherData.UserSymbol);

            Loan.Customer.Signature = GetCustomerSignature();
            var documents = new List<Document>();
            var templates = SelectedSchema.Templates.Where(x => x.IsChecked).ToList();
            if (templates.Count > 0)
            {
                ReportViewer.DoPrintout(viewer =>
                {
                    // Loan codes come from the events with the state on the chosen date. Payment
                    // and prolongation codes are added only for the objects that exist.
                    viewer.AddPlainCodes(new LoanCodes(Global.Settings).GetItemCodes(new LoanHistory(LoanHistory.Events, State)));
                    if (payment != null)
                        viewer.AddPlainCodes(new PaymentCodes(Global.Settings, Global.PaymentForms).GetItemCodes(payment));
                    if (prolongate != null)
                        viewer.AddPlainCodes(new ProlongateCodes(Global.Settings).GetItemCodes(prolongate));
                    viewer.AddTableCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions).GetTableCodes(Loan.Things))
                          .Generate(templates, documents);
                });
            }

            // The instalment number is worked out only when there is a payment. Payment and
            // prolongate are never both null, since a missing payment happens only for a
            // prolongation.
            _eventsService.AddPayment(payment, prolongate, status, payment != null ? GetInstallmentNo(payment.Loan) : null, documents, OtherData.Schedule);
            return base.OnSaving();
        }
    }
}
