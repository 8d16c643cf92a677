/*
 * Drives a multi-page wizard dialog that records an alienation event against a purchase contract.
 * Show stores the purchase history and date, then OnInitialize wraps the purchase's things in
 * ThingViewModel items and loads the selectable event schemes. SetScheme derives a final payment
 * and spreads the amount due over the items as alienation values. OnValidate checks each page, and
 * OnSaving copies item edits onto the underlying Thing objects, builds an Alienation event,
 * optionally prints the checked templates, and passes everything to the events service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Principal;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Model.Common;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Gui.Model.Store;
using Ellenia.Pawnshop.Gui.View.Contracts;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Reports;

namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    public class PurchaseAddAlienationViewModel : EventWizardDialogModel<PurchaseEventScheme>
    {
        #region Fields

        /// <summary>
        /// Backing field for Date; Show and OnInitialize write it directly so that the setter's
        /// history reload is skipped.
        /// </summary>
        private DateTime _date;
        private string _arrearsHeader;
        private bool _canReorganizePawns;
        private decimal _totalAlienationValue;
        private decimal _finalPayment;

        #endregion

        #region Constructors

        public PurchaseAddAlienationViewModel()
            : base(new PurchaseAddAlienationView(), 3)
        {
            AddThingCommand = new DelegateCommand(OnAddThing);
            EditThingCommand = new DelegateCommand(OnEditThing);
            DeleteThingCommand = new DelegateCommand(OnDeleteThing);

            ArrearsHeader = "Stan na dziś:";
        }

        #endregion

        #region Public properties

        public PurchaseHistory PurchaseHistory { get; set; }

        public Purchase Purchase
        {
            get { return PurchaseHistory?.Purchase; }
        }

        #endregion

        #region Bindable Properties

        public DateTime Date
        {
            get { return _date; }
            // Setting Date through the property reloads the purchase history for the new date and
            // refreshes the arrears header.
            set 
            {
                SetProperty(ref _date, value, () => Date);
                SetArrears();
            }
        }	

        public string ArrearsHeader
        {
            get { return _arrearsHeader; }
            set { SetProperty(ref _arrearsHeader, value, () => ArrearsHeader); }
        }

        public bool CanReorganizePawns
        {
            get { return _canReorganizePawns; }
            set
            {
                // NoReorganizePawns is derived from this flag, so its change is raised here as
                // well.
                SetProperty(ref _canReorganizePawns, value, () => CanReorganizePawns);
                OnPropertyChanged(() => NoReorganizePawns);
            }
        }

        public bool NoReorganizePawns
        {
            get { return !CanReorganizePawns; }
        }

        public ObservableCollection<ThingViewModel> Things { get; set; }
        public ThingViewModel SelectedThing { get; set; }

        public decimal TotalAlienationValue
        {
            get { return _totalAlienationValue; }
            set { SetProperty(ref _totalAlienationValue, value, () => TotalAlienationValue); }
        }

        public decimal FinalPayment
        {
            get { return _finalPayment; }
            set { SetProperty(ref _finalPayment, value, () => FinalPayment); }
        }	

        #endregion

        #region Commands

        public DelegateCommand AddThingCommand { get; set; }

        private void OnAddThing(Thing thing)
        {
            var item = new ThingViewModel(thing, false);
            // Each wrapped item reports value edits, and the total is then recomputed from every
            // item's AlienationTotalValue, with null counted as 0.
            item.AlienationValueChanged += (sender, args) =>
            {
                TotalAlienationValue = Things.Sum(x => x.AlienationTotalValue ?? 0);
            };

            Things.Add(item);
        }

        private void OnAddThing()
        {
            OnAddThing(GetNewThing());
        }

        public DelegateCommand EditThingCommand { get; set; }

        private void OnEditThing()
        {
            // The command parameter is the row being edited; null means a brand-new item is being
            // created.
            var thing = EditThingCommand.Parameter as ThingViewModel;

            if (thing != null)
            {
                // Pushes the row's current values back into its Thing before the details dialog
                // opens on it.
                thing.Thing.Description = thing.Description;
                thing.Thing.Category = thing.Category;
                thing.Thing.Unit = thing.Unit;
                thing.Thing.AlienationValue = thing.AlienationValue;
                thing.Thing.Quantity = thing.Quantity;
            }
            else
            {
                thing = new ThingViewModel(GetNewThing(), false);
            }

            var details = new ThingDetailsModel(true);
            // The item is added only when the dialog is confirmed and the item is not already in
            // the list, so editing an existing row never duplicates it.
            if (details.Show(thing))
            {
                if (!Things.Contains(thing))
                    Things.Add(thing);
            }
        }

        private Thing GetNewThing()
        {
            // The status follows Purchase.Type: 2 gives 6, 3 gives 8, 4 gives 9, and any other
            // type gives 1.
            var isSell = Purchase.Type == 2;
            var isVat = Purchase.Type == 3;
            var isVatMargin = Purchase.Type == 4;
            return new Thing
            {
                Status = isSell ? 6 : isVat ? 8 : isVatMargin ? 9 : 1,
                Contract = new Loan { ContractNo = Purchase.ContractNo },
                VatRate = Global.Settings.VatRateForUsedThings,
            };
        }

        public DelegateCommand DeleteThingCommand { get; set; }

        private void OnDeleteThing()
        {
            var thing = DeleteThingCommand.Parameter as ThingViewModel;

            if (thing != null)
            {
                Things.Remove(thing);

                // Recomputes the total after removal as quantity times unit alienation value, with
                // a missing value counted as 0.
                TotalAlienationValue = Things.Sum(x => x.Quantity * (x.AlienationValue ?? 0));
            }
        }

        #endregion

        #region Overrides

        public bool Show(PurchaseHistory purchaseHistory)
        {
            // The passed history is used as is; because _date is set directly here, no reload is
            // triggered.
            PurchaseHistory = purchaseHistory;
            _date = DateTime.Today;
            SetArrears(purchaseHistory);

            return Show();
        }

        protected override void OnInitialize()
        {
            // Role membership decides whether alienation values must be filled in and checked
            // against the contract amount.
            CanReorganizePawns = PrincipalHelper.Principal.IsInRole("89");
            Things = new ObservableCollection<ThingViewModel>();

            foreach (var thing in Purchase.Things)
            {
                OnAddThing(thing);
            }

            _date = DateTime.Today;
            // For type 3 contracts that are not overdue, users without role "88" are offered only
            // final-payment schemes.
            IList<PurchaseEventScheme> schemes = _configurationService.GetPurchaseEventSchemes(Global.IdCompany, 2, Purchase.Type);
            if (Purchase.Type == 3 && !Purchase.IsOverDue() && !PrincipalHelper.Principal.IsInRole("88"))
            {
                schemes = schemes.Where(x => x.IsFinalPayment).ToList();
            }

            // Schemes are listed newest Id first, and the first one is preselected; it is null
            // when the list is empty.
            Schemes = schemes.OrderByDescending(x => x.Id).ToList();
            SelectedSchema = Schemes.FirstOrDefault();

            base.OnInitialize();
        }

        protected override bool OnValidate(int page)
        {
            if(page == 0)
            {
                Event lastEvent = PurchaseHistory.Events.Last();
                Validate(() => Date, x => x < lastEvent.Date, string.Format("Data operacji nie może być wcześniejsza od {0}", lastEvent.Date));
                Validate(() => SelectedSchema, x => x == null, "Wybierz schemat operacji");

                // Each nested check runs only when the previous Validate call returns true, so the
                // user sees the first failing rule.
                if (Validate(() => Things, x => x.Count == 0, "Brak pozycji na liście towarów"))
                {
                    if (Validate(() => Things, x => x.Any(y => string.IsNullOrWhiteSpace(y.Description)), "Wprowadź dane opisu towaru"))
                    {
                        if (Validate(() => Things, x => Global.Settings.MandatoryCategories && x.Any(y => y.Category == 0), "Wprowadź kategorię towaru"))
                        {
                            if (CanReorganizePawns)
                            {
                                if (Validate(() => Things, x => x.Any(y => (y.AlienationValue ?? 0) == 0), "Uzupełnij wartości nabycia towarów"))
                                {
                                    // A mismatch between the total and AmountToPay plus
                                    // FinalPayment only asks for confirmation; declining returns
                                    // false and keeps the user on the page.
                                    if (SelectedPage == 0 
                                        && TotalAlienationValue != PurchaseHistory.AmountToPay + FinalPayment
                                        && !MessageBox.ShowQuestion("Łączna wartość towarów powinna być równa wartości umowy zakupu. Czy na pewno chcesz kontynuować?"))
                                    {
                                        return false;
                                    }
                                }
                            }
                        }

                    }
                }

                OnPropertyChanged(() => Things);
            }

            if(page == 1)
            {
                // The second page is valid only when OtherData passes its own validation.
                Validate(() => OtherData, x => !x.RunValidation(), "Wprowadź inne dane");
            }

            return base.OnValidate(page);
        }

        protected override bool OnSaving()
        {
            var alienation = CreateAlienationEvent();
            foreach (var item in Things)
            {
                // Saves the edited row values into the Thing itself, which is then attached to the
                // new event.
                var thing = item.Thing;
                thing.Description = item.Description;
                thing.Category = item.Category;
                thing.Quantity = item.Quantity;
                thing.Unit = item.Unit;
                thing.AlienationType = 0;
                thing.AlienationValue = item.AlienationValue;
                alienation.Things.Add(thing);
            }

            PurchaseHistory.Purchase.Customer.Signature = GetCustomerSignature();

            var documents = new List<Document>();
            var checkedTemplates = SelectedSchema.Templates.Where(x => x.IsChecked).ToList();
            // Printing happens only if the scheme has checked templates; Generate fills documents,
            // which are then stored with the event.
            if (checkedTemplates.Count > 0)
            {
                ReportViewer.DoPrintout(viewer => viewer
                    .AddPlainCodes(new AlienationCodes().GetItemCodes(alienation))
                    .AddPlainCodes(new PurchaseCodes(Global.Settings).GetItemCodes(PurchaseHistory))
                    .AddTableCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions).GetTableCodes(alienation.Things))
                    .Generate(checkedTemplates, documents));
            }

            alienation.SetIdentityData(OtherData.UserSymbol);
            _eventsService.AddAlienations(alienation, documents, OtherData.Schedule);
            // Refreshes the main window balance after the event has been stored.
            MainWindowModel.Current.RefreshBalance();

            return base.OnSaving();
        }

        protected override void SetScheme()
        {
            // The final payment is non-zero only for type 3 with a final-payment scheme; for
            // example, ThingsValue 1200 and Amount 1000 give 200.
            FinalPayment = (Purchase.Type == 3 && (SelectedSchema?.IsFinalPayment ?? false)) ? Purchase.ThingsValue - Purchase.Amount : decimal.Zero;
            
            CalculateAlienationValues();            
        }

        #endregion

        #region Private

        private Alienation CreateAlienationEvent()
        {
            // Builds the event from the selected scheme, the date, OtherData's description, and
            // the contract number embedded in the register text.
            var alienation = new Alienation
            {
                Schema = SelectedSchema,
                IdContract = Purchase.IdContract,
                Date = Date,
                RegDescription = string.Format("Przej. towaru - {0}", PurchaseHistory.Purchase.ContractNo),
                Description = OtherData.AdditionalInfo,
                FinalPayment = FinalPayment
            };
            // A positive final payment is booked as a negative balance, for example 200 becomes
            // -200; otherwise the balance is zero.
            alienation.Balance = FinalPayment > decimal.Zero ? -FinalPayment : decimal.Zero;
            alienation.SetIdentityData(OtherData.UserSymbol);
            return alienation;
        }

        private void SetArrears(PurchaseHistory purchaseHistory = null)
        {
            // Shows "dziś:" when Date is today, otherwise a colon followed by the short date.
            ArrearsHeader = string.Format("Stan na{0}", Date.Date == DateTime.Today ? " dziś:" : ": " + Date.ToShortDateString());
            // Without an argument, the history is fetched again from the service for the current
            // purchase as of Date.
            PurchaseHistory = purchaseHistory ?? _eventsService.GetPurchaseHistory(PurchaseHistory.Purchase.Id, Date);
            OnPropertyChanged(() => PurchaseHistory);
            OnPropertyChanged(() => Purchase);
        }

        private void CalculateAlienationValues()
        {
            var count = Things.Count;
            // The amount is redistributed only when less than the contract amount remains to pay;
            // otherwise existing values are kept.
            if (PurchaseHistory.AmountToPay < Purchase.Amount)
            {
                var thingsTotalValue = Things.Sum(x => x.EstimatedTotalValue) ?? 0;
                // The amount to split is what remains to pay plus any final payment.
                var amountToSpan = PurchaseHistory.AmountToPay + FinalPayment;
                var amountSpanned = 0m;
                for (int i = 0; i < count; i++)
                {
                    var thing = Things[i];
                    // Every item but the last gets its share of amountToSpan in proportion to its
                    // estimated unit value over the estimated total, rounded to 2 places. The last
                    // item takes the remainder divided by its quantity, so rounding residue lands
                    // there: earlier totals of 66.66 out of 100 leave 33.34 for a last item of
                    // quantity 1.
                    thing.AlienationValue = i == count - 1 
                        ? Math.Round(thing.Quantity == 0 ? 0 : (amountToSpan - amountSpanned) / thing.Quantity, 2, MidpointRounding.AwayFromZero) 
                        : Math.Round(amountToSpan * thing.EstimatedValue.GetValueOrDefault() / thingsTotalValue, 2, MidpointRounding.AwayFromZero);

                    // Running sum of assigned totals, used for the last item's remainder.
                    amountSpanned += thing.AlienationTotalValue.Value;
                }

            }
            else
            {
                foreach (var thing in Things)
                {
                    // Without a final payment, each item keeps its Thing's stored alienation
                    // value; with one, it takes its estimated value.
                    thing.AlienationValue = FinalPayment == 0 ? thing.Thing.AlienationValue : thing.EstimatedValue;
                }
            }
        }

        #endregion

    }
}
