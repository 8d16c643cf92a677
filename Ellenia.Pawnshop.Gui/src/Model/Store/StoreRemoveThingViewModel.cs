/*
 * Backs a wizard dialog that records things leaving a store. It builds a list of things, derives
 * each thing's sale and alienation values from the loan history, and totals them into
 * TotalPurchase. It then writes a StoreReceipt with one item per thing, printing any checked
 * templates first. The selected schema and the date drive the receipt number: changing either asks
 * the store service for the next number. The schema also decides whether Next and Back move one
 * page or two. A barcode reader, when configured, adds things while the dialog is open and is
 * detached on close.
 */
namespace Ellenia.Pawnshop.Gui.Model.Store
{
    using Ellenia.Core.Gui.Barcode;
    using Ellenia.Core.Gui.Controls;
    using Ellenia.Core.Gui.Converters;
    using Ellenia.Core.Gui.Model.Base;
    using Ellenia.Core.Gui.Model.Common;
    using Ellenia.Core.Gui.Reports;
    using Ellenia.Core.Services.Model;
    using Ellenia.Core.Services.Model.Config;
    using Ellenia.Pawnshop.Gui.Model.Contracts;
    using Ellenia.Pawnshop.Gui.Reports;
    using Ellenia.Pawnshop.Gui.View.Store;
    using Ellenia.Pawnshop.Services.Model;
    using Ellenia.Pawnshop.Services.Model.Config;
    using Ellenia.Pawnshop.Services.Model.Contracts;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    public class StoreRemoveThingViewModel : WizardDialogModel
    {
        IEventsService _eventsService;
        IStoreService _storeService;
        IConfigurationService _configurationService;
        IBarcodeReader _barcodeReader;
        /// <summary>
        /// Set by Show; OnInitialize loads and adds this thing only when it is greater than zero.
        /// </summary>
        int _thingId;
        DateTime _date;
        string _numberPrefix;
        string _receiptNo;
        string _externalNo;
        IList<InternalsScheme> _schemes;
        InternalsScheme _selectedSchema;
        decimal _totalPurchase;
        Company _selectedPoint;
        string _toPoint;

        public OtherDataViewModel OtherData { get; set; }

        public bool? BarcodeReaderStatus { get; set; }

        /// <summary>
        /// Chooses which schemes are offered: store 1 gets outgoing schemes whose ThingType is not
        /// 3, any other store gets only ThingType 3.
        /// </summary>
        int IdStore { get; set; }

        public bool DisableNumberAndDate { get; set; }

        /// <summary>
        /// Setting the date also regenerates the receipt number, because the next number is
        /// requested per date.
        /// </summary>
        public DateTime Date
        {
            get { return _date; }
            set
            {
                SetProperty(ref _date, value, () => Date);
                SetSchema();
            }
        }

        public string NumberPrefix
        {
            get { return _numberPrefix; }
            set { SetProperty(ref _numberPrefix, value, () => NumberPrefix); }
        }

        public string ReceiptNo
        {
            get { return _receiptNo; }
            set { SetProperty(ref _receiptNo, value, () => ReceiptNo); }
        }

        public string ExternalNo
        {
            get { return _externalNo; }
            set { SetProperty(ref _externalNo, value, () => ExternalNo); }
        }

        public IList<InternalsScheme> Schemes
        {
            get { return _schemes; }
            set { SetProperty(ref _schemes, value, () => Schemes); }
        }

        /// <summary>
        /// Selecting a schema copies its prefix and fetches a fresh receipt number, overwriting any
        /// number typed earlier.
        /// </summary>
        public InternalsScheme SelectedSchema
        {
            get { return _selectedSchema; }
            set
            {
                SetProperty(ref _selectedSchema, value, () => SelectedSchema);
                SetSchema();
            }
        }

        public decimal TotalPurchase
        {
            get { return _totalPurchase; }
            set { SetProperty(ref _totalPurchase, value, () => TotalPurchase); }
        }

        public Company SelectedPoint
        {
            get => _selectedPoint;
            set => SetProperty(ref _selectedPoint, value, () => SelectedPoint);
        }

        public string ToPoint
        {
            get => _toPoint;
            set => SetProperty(ref _toPoint, value, () => ToPoint);
        }

        public IList<Company> Points { get; set; }

        /// <summary>
        /// When only one pawnshop exists, the destination is typed into ToPoint; otherwise it is
        /// picked from Points. Validation checks one field or the other depending on this.
        /// </summary>
        public bool IsSinglePoint => Global.Pawnshop.TotalCount == 1;

        public ObservableCollection<ThingViewModel> Things { get; set; }

        public ThingViewModel SelectedThing { get; set; }

        public DelegateCommand AddThingCommand { get; set; }

        public DelegateCommand DeleteThingCommand { get; set; }

        public StoreRemoveThingViewModel(int idStore)
            : base(new StoreRemoveThingView(), ConfirmationPage.Third)
        {
            IdStore = idStore;

            _configurationService = ServiceLocator.GetService<IConfigurationService>();
            _storeService = ServiceLocator.GetService<IStoreService>();
            _eventsService = ServiceLocator.GetService<IEventsService>();
            OtherData = new OtherDataViewModel();

            AddThingCommand = new DelegateCommand(OnAddThing);
            DeleteThingCommand = new DelegateCommand(OnDeleteThing);

            Things = new ObservableCollection<ThingViewModel>();
            // A user without role "610" gets the number and date fields disabled.
            DisableNumberAndDate = !Core.Services.Model.PrincipalHelper.Principal.IsInRole("610");
        }

        public bool Show(int thingId)
        {
            _thingId = thingId;
            return base.Show();
        }

        protected override void OnInitialize()
        {
            // The date is set before a schema is chosen, so this first SetSchema call finds no
            // schema and clears the prefix and number. The schema assignments below then fill them
            // in.
            Date = DateTime.Today;
            var schemes = _configurationService.GetInternalsSchemes(Global.IdCompany);

            Schemes = IdStore == 1
                ? schemes.Where(x => x.IsOut && x.ThingType != 3).ToList()
                : schemes.Where(x => x.IsOut && x.ThingType == 3).ToList();

            // Prefers the schema flagged as default and falls back to the first one. An empty list
            // leaves SelectedSchema null.
            SelectedSchema = Schemes.FirstOrDefault(x => x.IsDefault);
            if (SelectedSchema == null)
                SelectedSchema = Schemes.FirstOrDefault();

            if (_thingId > 0)
            {
                var thing = _storeService.GetThing(_thingId, true);
                AddThing(thing);
            }

            if (Global.Settings.BarCodeForThings)
            {
                _barcodeReader = BarcodeReader.Get(Global.Settings.BarCodeCOMName);
                // The value stays null when barcodes are off for things. It is false when no
                // reader was found for the configured port, and true once the handler is attached.
                BarcodeReaderStatus = _barcodeReader != null;
                if (BarcodeReaderStatus.Value)
                {
                    _barcodeReader.DataReceived += BarcodeReader_DataReceived;
                }
            }

            // The blank Company placed first lets the user choose no destination; validation and
            // saving treat an Id of 0 as none chosen. The current company is left out.
            Points = new[]{ new Company()}.Concat(_configurationService.GetCompanies().Where(x => !x.IsCurrent))
                .ToList();

            base.OnInitialize();
        }

        protected override bool OnCanceling()
        {
            return MessageBox.ShowQuestion("Czy na pewno chcesz zrezygnować z rejestracji wydania towaru?", View)
                && base.OnCanceling();
        }

        protected override void OnClosed()
        {
            if (_barcodeReader != null)
            {
                // Detaching the handler stops the reader from calling into this model after the
                // dialog is gone.
                _barcodeReader.DataReceived -= BarcodeReader_DataReceived;
            }

            base.OnClosed();
        }

        protected override bool OnValidate(int page)
        {
            if (page == 0)
            {
                // Each predicate describes the failing case. Here it fails when any thing's
                // contract is dated after the release date.
                Validate(() => Date, x =>
                {
                    return Things.Any(y => y.Thing.Contract.Date > x);
                }, "Data wydania nie może być wcześniejsza od daty nabycia towarów");

                if (SelectedSchema != null && Validate(() => ReceiptNo, x => !Number.IsValidNumber(x, SelectedSchema.NumberType), 
                    "Nieprawidłowy format numeru dokumentu magazynowego"))
                {
                    // On a duplicate number, a refusal records an error on ReceiptNo. The number
                    // is replaced with the next free one in either case.
                    if (_storeService.ExistStoreReceipt(new Number(ReceiptNo, NumberPrefix), Global.IdCompany))
                    {
                        if (!MessageBox.ShowQuestion("Dokument o podanym numerze już istnieje.\nCzy zmienić numer na kolejny?"))
                        {
                            Validate(() => ReceiptNo, x => true, "Dokument o podanym numerze już istnieje");
                        }

                        ReceiptNo = _storeService.GetNextStoreReceiptNo(Date, SelectedSchema.NumberType, NumberPrefix, Global.IdCompany).ToString();
                    }
                }

                if (Validate(() => SelectedSchema, x => x == null, "Wybierz schemat operacji"))
                {
                    // The destination is required only for schema SubType 6: as ToPoint text with
                    // a single point, or as a SelectedPoint with a non-zero Id with several
                    // points.
                    Validate(() => ToPoint,
                        x => string.IsNullOrEmpty(x) && IsSinglePoint && SelectedSchema.SubType == 6,
                        "Symbol punktu jest obowiązkowy!");

                    Validate(() => SelectedPoint,
                        x => (SelectedPoint?.Id ?? 0) == 0 && !IsSinglePoint && SelectedSchema.SubType == 6,
                        "Symbol punktu jest obowiązkowy!");

                    if (Validate(() => Things, x => x.Count == 0, "Brak towarów do wydania"))
                    {
                        // Each line's SaleQuantity must be positive and not larger than its
                        // available Quantity; for example, 3 of 2 fails.
                        Validate(() => Things, x =>
                            x.Any(y => y.SaleQuantity <= 0 || y.SaleQuantity > y.Quantity),
                            "Wprowadź poprawną ilości towaru");
                    }

                    // Raised so the view refreshes how the Things collection shows its validation
                    // state.
                    OnPropertyChanged(() => Things);
                }
            }

            if (page == 2)
            {
                // Page 2 delegates to OtherData's own validation and fails when that reports
                // problems.
                Validate(() => OtherData, x =>
                {
                    return !x.RunValidation();
                }, "Wprowadź inne dane");
            }

            return base.OnValidate(page);
        }

        protected override bool OnSaving()
        {
            var receipt = new StoreReceipt()
            {
                ReceiptNo = new Number(ReceiptNo, NumberPrefix),
                ExternalNo = ExternalNo,
                Date = Date,
                Total = TotalPurchase,
                Description = OtherData.AdditionalInfo,
                UserSymbol = PrincipalHelper.Identity.Name,
                IdCompany = Global.IdCompany,
                IdStore = IdStore,
                DocType = SelectedSchema.SubType,
                ToPoint = ToPoint
            };

            // The blank first entry of Points has Id 0, so choosing it leaves IdDestinationPoint
            // unset.
            if (SelectedPoint != null && SelectedPoint.Id != 0)
                receipt.IdDestinationPoint = SelectedPoint.Id;

            foreach (var thing in Things)
            {
                var item = receipt.NewItem();
                item.IdContract = thing.Thing.Contract.Id;
                item.Schema = SelectedSchema;
                item.Thing = thing.Thing;
                if (thing.Sold)
                {
                    // Things marked as sold get status 7 before they are saved with the receipt.
                    item.Thing.Status = 7;
                }

                item.Date = Date;
                item.Amount = thing.SaleValue;
                item.Quantity = thing.SaleQuantity;
                item.RegDescription = string.Format("Wyd. towaru - {0}", ExternalNo);
                // Cash schemes put the receipt's whole TotalPurchase on each item, not that item's
                // share; other schemes use zero.
                item.Balance = SelectedSchema.CashOperation ? TotalPurchase : 0;
                item.ContractNo = thing.Thing.Contract.ContractNo;
                item.SetIdentityData();

                receipt.Items.Add(item);
            }

            var documents = new List<Document>();
            var checkedTemplates = SelectedSchema.Templates.Where(x => x.IsChecked).ToList();
            if (checkedTemplates.Count > 0)
            {
                // Templates are rendered into documents before saving, so the printouts are saved
                // together with the receipt and its items.
                ReportViewer.DoPrintout(viewer =>
                    {
                        viewer.AddPlainCodes(new StoreReceiptCodes().GetItemCodes(receipt))
                              .AddTableCodes(new StoreReceiptItemCodes().GetTableCodes(receipt.Items, false))
                              .Generate(checkedTemplates, documents);
                    });
            }

            _storeService.SaveStoreReceipt(receipt, documents, OtherData.Schedule);

            // Runs after saving so the main window's balance includes this receipt.
            MainWindowModel.Current.RefreshBalance();

            return base.OnSaving();
        }

        protected override bool OnNext()
        {
            // Store-shift schemes walk every page. Other schemes jump two, for example from page 0
            // straight to page 2, skipping the page between.
            SelectedPage = SelectedPage + (SelectedSchema.IsStoreShift ? 1 : 2);
            return true;
        }

        protected override bool OnBack()
        {
            SelectedPage = SelectedPage - (SelectedSchema.IsStoreShift ? 1 : 2);
            return true;
        }

        private void OnAddThing()
        {
            var model = new StoreListViewModel();
            // Ids already in the list are passed so the picker can leave them out; nothing is
            // added when the picker is cancelled.
            if (model.Show(Things.Select(x => x.Thing.Id).ToArray(), false, IdStore))
            {
                var thing = _storeService.GetThing(model.ThingId, true);
                AddThing(thing);
            }
        }

        void OnDeleteThing()
        {
            var deleted = DeleteThingCommand.Parameter as ThingViewModel;
            if (deleted != null)
            {
                Things.Remove(deleted);

                // Passing null only re-adds the existing alienation values and does not
                // redistribute any contract's limit.
                Summary(null);
            }
        }

        void BarcodeReader_DataReceived(object sender, DataReceivedArgs e)
        {
            var thing = _storeService.GetThingByBarcode(e.Data, true, 
                Things.Select(x => x.Thing.Id).ToArray());

            // Things whose contract belongs to another company are ignored silently, as is a
            // barcode that finds nothing.
            if (thing != null && thing.Contract.IdCompany == Global.IdCompany)
                AddThing(thing);
        }

        void AddThing(Thing item)
        {
            var model = new ThingViewModel(item);

            // With no stored alienation value, what is still owed is spread over the remaining
            // things. For example, ToPay 1000 minus 400 already assigned to other things gives
            // 600. That becomes MaxAlienationValue, and with Quantity 3 the SaleValue is 200 per
            // unit.
            if (!item.AlienationValue.HasValue)
            {
                // Wartość wyceny jest ustawiona w wartości udzielonej pożyczki
                // W przypadku wielu towarów wartość ta jest dzielona pomiędzy towary
                var loanHistory = _eventsService.GetLoanHistory(item.Contract.Id);
                var rest = Math.Max(0,
                    loanHistory.State.Amount.ToPay - loanHistory.Loan.Things.Where(x => x.AlienationTotalValue.HasValue).Sum(x => x.AlienationTotalValue ?? 0));

                model.MaxAlienationValue = rest;
                model.SaleValue = rest / item.Quantity;
            }
            else
            {
                model.SaleValue = item.AlienationValue.Value;
            }

            Things.Add(model);
            // The handler is attached after the initial SaleValue is set, so adding a thing does
            // not recompute TotalPurchase. A later edit of the sale value does.
            model.SaleValueChanged += (a, b) =>
            {
                Summary(a as ThingViewModel);
            };
        }

        private void Summary(ThingViewModel selectedModel)
        {
            decimal total = 0;
            decimal? maxAlienationValue = null;
            foreach (var thing in Things)
            {
                // Only lines on the edited line's contract share its limit, and they are handled
                // in list order. With a limit of 100 and sale values 60 then 70, the first gets 60
                // and the second gets the remaining 40.
                if (selectedModel != null
                    && selectedModel.MaxAlienationValue.HasValue
                    && thing.Thing.Contract.Id == selectedModel.Thing.Contract.Id)
                {
                    // The limit is taken once, from the edited line, and then reduced as each
                    // matching line takes its share.
                    if (!maxAlienationValue.HasValue)
                        maxAlienationValue = selectedModel.MaxAlienationValue;

                    thing.AlienationValue = Math.Min(maxAlienationValue.Value, thing.SaleValue);
                    maxAlienationValue -= thing.AlienationValue;
                }

                // Lines with no alienation value add nothing; the others add quantity times the
                // unit alienation value.
                total += thing.AlienationValue == null ? 0 : thing.SaleQuantity * thing.AlienationValue.Value;
            }

            TotalPurchase = total;
            // Command availability depends on the list and the total, so it is refreshed after
            // every recount.
            this.RaiseCanExecuteCommand();
        }

        private void SetSchema()
        {
            if (SelectedSchema != null)
            {
                NumberPrefix = SelectedSchema.NumberPrefix;
                // The number is requested per date, number type, prefix and company, so a change
                // to any of them calls this again.
                ReceiptNo = _storeService.GetNextStoreReceiptNo(Date, SelectedSchema.NumberType, NumberPrefix, Global.IdCompany).ToString();
            }
            else
            {
                NumberPrefix = "";
                ReceiptNo = "";
            }
        }
    }
}
