/*
 * Records one event on an existing purchase: a prolongation that pays the withdrawal charges due,
 * a shift of the redemption date with no payment, or a cancellation. Show stores the history, the
 * type and the flag, and sets the date to today before the base Show runs. OnInitialize then loads
 * the schemes for the event subtype and the purchase type, and computes the purchase state.
 * Changing Date recomputes the state, the amount and the number, and SetScheme refreshes the
 * number and the new due date. OnSaving builds an optional payment and an optional repurchase
 * term, prints the checked templates and passes everything with the resulting status to
 * AddPurchaseEvent.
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
    /// Prolongation of a purchase's redemption date with the payment of the profit so far, a
    /// shift of the date alone, or the cancellation of a preliminary contract: type 1
    /// prolongation (shiftOnly: no payment), type 16 cancellation. Saved through
    /// IEventsService.AddPurchaseEvent with the status the purchase takes.
    /// </summary>
    public class PurchaseAddPaymentViewModel : EventWizardDialogModel<PurchaseEventScheme>
    {
        public const int PROLONGATE = 1;
        public const int CANCEL = 16;

        private DateTime _date;
        private DateTime _dueDate;
        private string _numberPrefix;
        private string _paymentNo;
        private decimal _amount;
        private PurchaseState _state;

        public PurchaseAddPaymentViewModel() : base(new PurchaseAddPaymentView(), 3)
        {
        }

        public int Type { get; private set; }

        public bool ShiftOnly { get; private set; }

        public PurchaseHistory PurchaseHistory { get; private set; }

        public Purchase Purchase => PurchaseHistory.Purchase;

        public bool Show(PurchaseHistory history, int type, bool shiftOnly = false)
        {
            PurchaseHistory = history;
            Type = type;
            ShiftOnly = shiftOnly;
            // The field is assigned rather than Date, so the setter's state and number
            // recalculation does not run here; OnInitialize calls SetState itself once the schemes
            // are loaded.
            _date = DateTime.Today;
            return Show();
        }

        protected override void OnInitialize()
        {
            // Cancellation schemes are fetched for CANCEL; every other type, including a shift
            // only, uses the prolongation schemes. A default scheme is preferred, then the first
            // one, and the selection stays null when the list is empty.
            var subType = IsCancel ? PurchaseEventScheme.CANCELLATION : PurchaseEventScheme.PROLONGATE;
            Schemes = _configurationService.GetPurchaseEventSchemes(Global.IdCompany, subType, Purchase.Type);
            SelectedSchema = Schemes.FirstOrDefault(x => x.IsDefault) ?? Schemes.FirstOrDefault();
            SetState();
            base.OnInitialize();
        }

        public bool IsCancel => Type == CANCEL;

        public bool HasPayment => !ShiftOnly;

        public string Title => IsCancel ? "Rozwiązanie umowy" : ShiftOnly ? "Przesunięcie terminu odkupu" : "Prolongata terminu odkupu";

        public DateTime Date
        {
            get { return _date; }
            set
            {
                // The state, and so the amount due, depends on the operation date, and the payment
                // number sequence is requested for that date, so both are recomputed on every
                // change.
                SetProperty(ref _date, value, () => Date);
                SetState();
                SetNumber();
            }
        }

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

        public decimal Amount
        {
            get { return _amount; }
            set { SetProperty(ref _amount, value, () => Amount); }
        }

        public PurchaseState State
        {
            get { return _state; }
            set { SetProperty(ref _state, value, () => State); }
        }

        protected override void SetScheme()
        {
            SetNumber();
            // The due date is counted from the current redemption date, or from the operation date
            // when there is none. Math.Max forces at least one day: RedemptionDays 30 gives D+30,
            // while 0 or a negative value gives D+1. A cancellation keeps no due date.
            if (SelectedSchema != null && !IsCancel)
                DueDate = (Purchase.RedemptionDate ?? Date).AddDays(Math.Max(1, SelectedSchema.RedemptionDays));
        }

        private void SetNumber()
        {
            if (SelectedSchema == null)
                return;
            NumberPrefix = SelectedSchema.NumberPrefix;
            // Asks the events service for the next payment number of the scheme's numbering for
            // this date and prefix, and shows it in its short form.
            PaymentNo = _eventsService.GetNextPurchasePaymentNumber(Date, SelectedSchema.NumberType, NumberPrefix, Global.IdCompany).ToShortString();
        }

        /// <summary>The purchase on the date; a prolongation pays the withdrawal charges due.</summary>
        private void SetState()
        {
            State = new PurchaseStateCalculator().Calculate(Date, PurchaseHistory.Events);
            // A shift only pays nothing, so Amount is 0; otherwise it starts at the charges still
            // to pay at Date, and the user may edit it afterwards.
            Amount = ShiftOnly ? 0 : State.WithdrawalTotal.ToPay;
        }

        protected override bool OnValidate(int page)
        {
            if (page == 0)
            {
                Validate(() => SelectedSchema, x => x == null, "Wybierz rodzaj operacji");
                // The payment number is checked only when something is paid. The duplicate lookup
                // runs only when the format Validate returns true.
                if (SelectedSchema != null && Amount > 0 && Validate(() => PaymentNo, x => !Number.IsValidNumber(x, SelectedSchema.NumberType, SelectedSchema.NumberMinLength), "Brak lub nieprawidłowy format numeru"))
                    Validate(() => PaymentNo, x => _eventsService.ExistPurchasePaymentNo(new Number(x, NumberPrefix), Global.IdCompany), "Wpłata o podanym numerze już istnieje");
                // This requires at least one event in the history, because Last throws on an empty
                // sequence. An operation may not be dated before the latest recorded event.
                var lastEvent = PurchaseHistory.Events.Last();
                Validate(() => Date, x => x < lastEvent.Date, $"Data operacji nie może być wcześniejsza od {lastEvent.Date:d}");
                if (!IsCancel)
                    Validate(() => DueDate, x => x <= (Purchase.RedemptionDate ?? Date), "Nowy termin odkupu musi być późniejszy od obecnego");
                Validate(() => Amount, x => x < 0, "Nieprawidłowa kwota wpłaty");
            }
            if (page == 1)
                Validate(() => OtherData, x => !x.RunValidation(), "Wprowadź inne dane");
            return base.OnValidate(page);
        }

        protected override bool OnSaving()
        {
            PurchasePayment payment = null;
            // A payment record is made whenever money is paid, and always on cancellation, even
            // with Amount 0. Otherwise payment stays null.
            if (Amount > 0 || IsCancel)
            {
                payment = new PurchasePayment
                {
                    IdContract = Purchase.Id,
                    IdCompany = Global.IdCompany,
                    Schema = SelectedSchema,
                    IdSchema = SelectedSchema.Id,
                    Date = Date,
                    PaymentDate = Date,
                    PaymentNo = new Number(PaymentNo, NumberPrefix),
                    PaymentForm = SelectedSchema.IdPaymentForm,
                    IsCancelation = IsCancel,
                    WithdrawalNet = Amount,
                    Balance = Amount,
                    AfterPayment = State.WithdrawalTotal.ToPay - Amount,
                    RegDescription = $"{Title} - {Purchase.ContractNo}",
                    Description = OtherData.AdditionalInfo
                };
                payment.SetIdentityData(OtherData.UserSymbol);
            }

            RepurchaseTerm term = null;
            if (!IsCancel)
            {
                term = new RepurchaseTerm
                {
                    IdContract = Purchase.Id,
                    IdCompany = Global.IdCompany,
                    Schema = SelectedSchema,
                    IdSchema = SelectedSchema.Id,
                    Date = Date,
                    DueDate = DueDate,
                    Amount = Purchase.Amount,
                    Charges = Amount,
                    ProfitDailyRate = SelectedSchema.ProfitDailyRate ?? Purchase.RedemptionProfitDailyRate ?? 0,
                    RestartCharges = SelectedSchema.RestartCharges,
                    WithdrawalRates = Purchase.WithdrawalRates,
                    AnexNo = PurchaseHistory.Events.OfType<RepurchaseTerm>().Count() + 1,
                    RegDescription = $"{Title} - {Purchase.ContractNo}",
                    Description = OtherData.AdditionalInfo
                };
                term.SetIdentityData(OtherData.UserSymbol);
            }

            var status = IsCancel ? ContractStatus.Canceled : ContractStatus.Current;

            // The signature is set on the purchase before printing, so the printout codes built
            // from it can carry it.
            Purchase.Customer.Signature = GetCustomerSignature();
            var documents = new List<Document>();
            var templates = SelectedSchema.Templates.Where(x => x.IsChecked).ToList();
            if (templates.Count > 0)
                ReportViewer.DoPrintout(viewer =>
                {
                    // The codes are built from a new history that combines the existing events
                    // with the state computed at Date. Payment and term codes are added only for
                    // the records that were actually created.
                    viewer.AddPlainCodes(new PurchaseCodes(Global.Settings).GetItemCodes(new PurchaseHistory(PurchaseHistory.Events, State)));
                    if (payment != null)
                        viewer.AddPlainCodes(new PurchasePaymentCodes().GetItemCodes(payment));
                    if (term != null)
                        viewer.AddPlainCodes(new PurchaseEventCodes(Purchase).GetItemCodes(term));
                    viewer.AddTableCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions).GetTableCodes(Purchase.Things))
                          .Generate(templates, documents);
                });

            // Either payment or term can be null here. documents stays empty when no template was
            // checked.
            _eventsService.AddPurchaseEvent(payment, term, status, documents, OtherData.Schedule);
            return base.OnSaving();
        }
    }
}
