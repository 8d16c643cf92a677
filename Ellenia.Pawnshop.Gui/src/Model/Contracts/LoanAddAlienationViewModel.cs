/*
 * Lets the user take over a loan's pledged things for what the customer owes. Show stores the loan
 * history. OnInitialize then loads the alienation schemes for the loan's type, wraps each pledged
 * thing and calls SetState, which works out the debt on Date and spreads it over the things that
 * have no takeover value. A change to any thing's value re-sums TotalAlienationValue. OnSaving
 * marks the things alienated, prints the checked templates and hands the alienation to the events
 * service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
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
    /// Takeover of a loan's pledges: each thing gets the value it is taken over at,
    /// which together cover what the customer owes on the chosen date; saved through
    /// IEventsService.AddAlienations, which marks the loan taken over.
    /// </summary>
    public class LoanAddAlienationViewModel : EventWizardDialogModel<EventScheme>
    {
        /// <summary>The operation of the alienation schemes (GetEventSchemes).</summary>
        public const int ALIENATION = EventScheme.ALIENATION;

        private DateTime _date;
        private LoanState _state;
        private decimal _totalAlienationValue;
        private string _remarks;

        public LoanAddAlienationViewModel() : base(new LoanAddAlienationView(), 3)
        {
        }

        public LoanHistory LoanHistory { get; private set; }

        public Loan Loan => LoanHistory.Loan;

        public ObservableCollection<ThingViewModel> Things { get; private set; }

        public bool Show(LoanHistory history)
        {
            LoanHistory = history;
            // Set on the field rather than through Date, because the Date setter runs SetState,
            // which needs the Things that OnInitialize builds.
            _date = DateTime.Today;
            return Show();
        }

        protected override void OnInitialize()
        {
            Schemes = _configurationService.GetEventSchemes(Global.IdCompany, ALIENATION, Loan.Type);
            SelectedSchema = Schemes.FirstOrDefault(x => x.IsDefault) ?? Schemes.FirstOrDefault();
            // Only things whose status is Pledged are offered; things of any other status are left
            // out.
            Things = new ObservableCollection<ThingViewModel>(Loan.Things.Where(x => x.Status == ThingStatus.Pledged).Select(x => new ThingViewModel(x)));
            foreach (var thing in Things)
                thing.AlienationValueChanged += (s, e) => TotalAlienationValue = Things.Sum(x => x.AlienationTotalValue ?? 0);
            SetState();
            base.OnInitialize();
        }

        public DateTime Date
        {
            get { return _date; }
            set
            {
                SetProperty(ref _date, value, () => Date);
                // A new date gives a new debt, and the things without a set value are shared out
                // again.
                SetState();
            }
        }

        /// <summary>What the customer owes on the date.</summary>
        public LoanState State
        {
            get { return _state; }
            set { SetProperty(ref _state, value, () => State); }
        }

        public decimal TotalAlienationValue
        {
            get { return _totalAlienationValue; }
            set { SetProperty(ref _totalAlienationValue, value, () => TotalAlienationValue); }
        }

        public string Remarks
        {
            get { return _remarks; }
            set { SetProperty(ref _remarks, value, () => Remarks); }
        }

        /// <summary>Things without a takeover value share what is owed in proportion to their
        /// estimated values.</summary>
        private void SetState()
        {
            State = new LoanStateCalculator(Global.Settings).Calculate(Date, LoanHistory.Events);
            var owed = State.Total.ToPay;
            var estimated = Things.Sum(x => x.EstimatedTotalValue ?? 0);
            // A thing counts as having no value when its stored value is missing or its current
            // value is zero, so values already typed are kept. Example: 1000 owed and estimated
            // totals of 600 (quantity 2) and 400 (quantity 1). The first thing gets
            // 1000*600/1000/2 = 300 per unit and the second 400. When nothing is estimated, every
            // value is 0.
            foreach (var thing in Things.Where(x => !x.Thing.AlienationValue.HasValue || x.AlienationValue == 0))
                thing.AlienationValue = estimated == 0 || thing.Quantity == 0 ? 0
                    : Math.Round(owed * (thing.EstimatedTotalValue ?? 0) / estimated / thing.Quantity, 2, MidpointRounding.AwayFromZero);
            TotalAlienationValue = Things.Sum(x => x.AlienationTotalValue ?? 0);
        }

        protected override bool OnValidate(int page)
        {
            if (page == 0)
            {
                Validate(() => SelectedSchema, x => x == null, "Wybierz schemat przejęcia");
                Validate(() => Things, x => !x.Any(), "Umowa nie ma przedmiotów w zastawie");
                // Last needs at least one event, and the operation may not be dated before the
                // latest one.
                var lastEvent = LoanHistory.Events.Last();
                Validate(() => Date, x => x < lastEvent.Date, $"Data operacji nie może być wcześniejsza od {lastEvent.Date:d}");
            }
            if (page == 1)
                Validate(() => OtherData, x => !x.RunValidation(), "Wprowadź inne dane");
            return base.OnValidate(page);
        }

        protected override bool OnSaving()
        {
            // Building the Things list also sets each thing's status to Alienated, inside the
            // Select, when ToList runs it.
            var alienation = new Alienation
            {
                IdContract = Loan.Id,
                IdCompany = Global.IdCompany,
                Schema = SelectedSchema,
                IdSchema = SelectedSchema.Id,
                Date = Date,
                Remarks = Remarks,
                Description = OtherData.AdditionalInfo,
                RegDescription = $"Przewłaszczenie - {Loan.ContractNo}",
                Things = Things.Select(x => { x.Thing.Status = ThingStatus.Alienated; return x.Thing; }).ToList()
            };
            alienation.SetIdentityData(OtherData.UserSymbol);

            // The customer's signature is put on the loan before the printout codes are built.
            Loan.Customer.Signature = GetCustomerSignature();
            var documents = new List<Document>();
            var templates = SelectedSchema.Templates.Where(x => x.IsChecked).ToList();
            if (templates.Count > 0)
                ReportViewer.DoPrintout(viewer => viewer
                    .AddPlainCodes(new LoanCodes(Global.Settings).GetItemCodes(new LoanHistory(LoanHistory.Events, State)))
                    .AddPlainCodes(new AlienationCodes().GetItemCodes(alienation))
                    .AddTableCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions).GetTableCodes(alienation.Things))
                    .Generate(templates, documents));

            // The printout fills documents only when templates are checked; otherwise an empty
            // list goes with the alienation.
            _eventsService.AddAlienations(alienation, documents, OtherData.Schedule);
            return base.OnSaving();
        }
    }
}
