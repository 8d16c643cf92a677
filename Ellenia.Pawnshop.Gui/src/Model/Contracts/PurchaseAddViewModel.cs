/*
 * Creates a new purchase contract from a customer, a scheme and a list of things. ShowDuplicate
 * can prefill these from an existing purchase. OnInitialize offers only the active, undeleted
 * schemes. SetScheme fills in the number, the redemption date and the profit rate from the chosen
 * scheme. Amount is always recomputed as the sum of the things' alienation totals when a thing is
 * added, deleted or revalued, and it drives RedemptionValue. OnSaving builds the Purchase with its
 * things, prints the checked templates against a one-event history and stores the id returned by
 * SaveContract.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Pawnshop.Gui.View.Contracts;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Reports;

namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    /// <summary>
    /// New purchase ("k-s" contract): customer, scheme, number and date; the things
    /// bought and their values; the redemption date and profit rate for the kinds with a right of
    /// redemption (the scheme's). Saved through IEventsService.SaveContract.
    /// </summary>
    public class PurchaseAddViewModel : ContractAddViewModel<PurchaseScheme>
    {
        private DateTime? _redemptionDate;
        private decimal _amount;
        private decimal? _profitRate;

        public PurchaseAddViewModel() : base(new PurchaseAddView(), 3)
        {
            Things = new ObservableCollection<ThingViewModel>();
            AddThingCommand = new DelegateCommand(OnAddThing);
            DeleteThingCommand = new DelegateCommand(OnDeleteThing);
        }

        public bool ShowDuplicate(int idContract)
        {
            var purchase = _eventsService.GetPurchase(idContract);
            // The customer comes from the loaded purchase when present; otherwise it is fetched by
            // IdCustomer.
            Customer = purchase.Customer ?? _customerService.GetCustomer(purchase.IdCustomer);
            foreach (var thing in purchase.Things)
                AddThing(new Thing
                {
                    Description = thing.Description, MoreDescription = thing.MoreDescription, Category = thing.Category,
                    Type = thing.Type, Quantity = thing.Quantity, Unit = thing.Unit, AlienationValue = thing.AlienationValue,
                    IdStore = thing.IdStore, VatRate = thing.VatRate, Identifier = thing.Identifier, Parameters = thing.Parameters, Trial = thing.Trial
                });
            // The things are added before Show, so Amount already holds their total when the
            // dialog opens.
            return base.Show();
        }

        protected override void OnInitialize()
        {
            Schemes = _configurationService.GetPurchaseSchemes(Global.IdCompany).Where(x => x.IsActive && !x.IsDeleted).ToList();
            SelectedSchema = Schemes.FirstOrDefault(x => x.IsDefault) ?? Schemes.FirstOrDefault();
            base.OnInitialize();
        }

        protected override void SetScheme()
        {
            if (SelectedSchema == null)
                return;
            NumberPrefix = SelectedSchema.NumberPrefix;
            // The next free number for the scheme's numbering, date and prefix, in its short form.
            ContractNo = _eventsService.GetNextPurchaseNumber(Date, SelectedSchema.NumberType, NumberPrefix, Global.IdCompany).ToShortString();
            // A kind with redemption defaults to 30 days after the contract date when the scheme
            // sets no DefaultDays. A standard purchase gets no redemption date.
            RedemptionDate = HasRedemption ? Date.AddDays(SelectedSchema.DefaultDays ?? 30) : (DateTime?)null;
            ProfitRate = SelectedSchema.ProfitRate;
            // HasRedemption depends on the selected scheme, so its change is announced here.
            OnPropertyChanged(() => HasRedemption);
        }

        /// <summary>Every kind but the standard purchase is redeemed or concluded later.</summary>
        public bool HasRedemption => SelectedSchema != null && SelectedSchema.SubType != Purchase.STANDARD;

        public DateTime? RedemptionDate
        {
            get { return _redemptionDate; }
            set { SetProperty(ref _redemptionDate, value, () => RedemptionDate); }
        }

        /// <summary>Profit rate of the redemption in per cent of the amount.</summary>
        public decimal? ProfitRate
        {
            get { return _profitRate; }
            set
            {
                SetProperty(ref _profitRate, value, () => ProfitRate);
                // RedemptionValue is derived from ProfitRate and Amount, so setting either one
                // announces it as well.
                OnPropertyChanged(() => RedemptionValue);
            }
        }

        /// <summary>What the pawnshop pays: the things' values.</summary>
        public decimal Amount
        {
            get { return _amount; }
            set
            {
                SetProperty(ref _amount, value, () => Amount);
                OnPropertyChanged(() => RedemptionValue);
            }
        }

        /// <summary>
        /// For example, Amount 1000 at ProfitRate 10 gives 1000 × 1.10 = 1100.00, and a null rate
        /// gives Amount itself. The result is rounded to 2 places with midpoints away from zero, so
        /// 333.335 becomes 333.34.
        /// </summary>
        public decimal? RedemptionValue => HasRedemption ? Math.Round(Amount * (1 + 0.01M * (ProfitRate ?? 0)), 2, MidpointRounding.AwayFromZero) : (decimal?)null;

        public ObservableCollection<ThingViewModel> Things { get; private set; }

        public IDictionary<int, string> Units => Thing.Units;

        public DelegateCommand AddThingCommand { get; private set; }
        public DelegateCommand DeleteThingCommand { get; private set; }

        private void OnAddThing()
        {
            // A new thing goes to the first standard store, or to store id 1 when none is marked
            // standard.
            var store = Global.ThingStores.FirstOrDefault(x => x.IsStandard);
            AddThing(new Thing { Quantity = 1, Unit = Unit.Piece, Type = ThingType.Used, IdStore = store?.Id ?? 1, VatRate = Global.Settings.VatRateForUsedThings });
        }

        private void AddThing(Thing thing)
        {
            var model = new ThingViewModel(thing);
            // Each thing's value change re-sums the whole collection, so Amount follows edits made
            // inside a row. A null total counts as 0.
            model.AlienationValueChanged += (s, e) => Amount = Things.Sum(x => x.AlienationTotalValue ?? 0);
            Things.Add(model);
            Amount = Things.Sum(x => x.AlienationTotalValue ?? 0);
        }

        private void OnDeleteThing()
        {
            // The command parameter is the row to delete; any other value is ignored.
            var thing = DeleteThingCommand.Parameter as ThingViewModel;
            if (thing == null)
                return;
            Things.Remove(thing);
            Amount = Things.Sum(x => x.AlienationTotalValue ?? 0);
        }

        protected override bool OnValidate(int page)
        {
            if (page == 0)
            {
                Validate(() => Customer, x => x == null, "Wybierz klienta");
                Validate(() => SelectedSchema, x => x == null, "Wybierz schemat umowy");
                if (SelectedSchema != null && Validate(() => ContractNo, x => !Number.IsValidNumber(x, SelectedSchema.NumberType, SelectedSchema.NumberMinLength), "Brak lub nieprawidłowy format numeru"))
                    Validate(() => ContractNo, x => _eventsService.Exist(new Number(x, NumberPrefix), Global.IdCompany), "Umowa o podanym numerze już istnieje");
            }
            if (page == 1)
            {
                Validate(() => Things, x => !x.Any(), "Dodaj kupowany towar");
                // Every thing needs a description, a positive quantity and a positive alienation
                // value. A null value counts as 0 and fails.
                Validate(() => Things, x => x.Any(y => string.IsNullOrWhiteSpace(y.Description) || y.Quantity <= 0 || (y.AlienationValue ?? 0) <= 0), "Podaj opis, ilość i wartość każdego towaru");
                if (HasRedemption)
                    Validate(() => RedemptionDate, x => x == null || x <= Date, "Termin odkupu musi być późniejszy od daty umowy");
                Validate(() => OtherData, x => !x.RunValidation(), "Wprowadź inne dane");
            }
            return base.OnValidate(page);
        }

        protected override bool OnSaving()
        {
            var s = SelectedSchema;
            var number = new Number(ContractNo, NumberPrefix);
            var purchase = new Purchase
            {
                ContractType = ContractType.Purchase,
                ContractNo = number,
                Date = Date,
                Type = s.SubType,
                Schema = s,
                IdSchema = s.Id,
                IdCompany = Global.IdCompany,
                Customer = Customer,
                IdCustomer = Customer.Id,
                Amount = Amount,
                ThingsValue = Amount,
                ChargeKind = s.ChargeKind,
                StartRedemptionDate = RedemptionDate,
                RedemptionDate = RedemptionDate,
                RedemptionProfitRate = HasRedemption ? ProfitRate : null,
                RedemptionProfit = HasRedemption ? RedemptionValue - Amount : null,
                RedemptionMinProfit = s.MinProfit,
                RedemptionProfitDailyRate = s.ProfitDailyRate,
                RedemptionOverdueProfitDailyRate = s.OverdueProfitDailyRate,
                AdvanceRate = s.AdvanceRate,
                WithdrawalRates = s.WithdrawalRates,
                WithdrawalOverdueShift = s.OverdueShift,
                // A standard purchase is concluded at once; the others run until redeemed.
                Status = HasRedemption ? ContractStatus.Current : ContractStatus.Saled,
                StatusDate = Date,
                Description = OtherData.AdditionalInfo,
                RegDescription = $"Umowa k-s - {number}",
                Balance = -Amount
            };
            // The projection sets each thing's back-reference and status, and ToList runs it at
            // once. Things of a contract with redemption are pledged; those of a standard purchase
            // go straight to storage.
            purchase.Things = Things.Select(x =>
            {
                x.Thing.Contract = purchase;
                x.Thing.Status = HasRedemption ? ThingStatus.Pledged : ThingStatus.Stored;
                return x.Thing;
            }).ToList();
            purchase.SetIdentityData(OtherData.UserSymbol);

            var documents = new List<Document>();
            var templates = s.Templates.Where(x => x.IsChecked).ToList();
            if (templates.Count > 0)
            {
                // For printing, the unsaved purchase forms a history of its own, with its state
                // computed at the contract date.
                var history = new PurchaseHistory(new List<Event> { purchase }, new PurchaseStateCalculator().Calculate(Date, new List<Event> { purchase }));
                ReportViewer.DoPrintout(viewer => viewer
                    .AddPlainCodes(new PurchaseCodes(Global.Settings).GetItemCodes(history))
                    .AddTableCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions).GetTableCodes(purchase.Things))
                    .Generate(templates, documents));
            }

            // The id returned by SaveContract is kept in IdContract. documents is empty when no
            // template was checked.
            IdContract = _eventsService.SaveContract(purchase, documents, OtherData.Schedule);
            return base.OnSaving();
        }
    }
}
