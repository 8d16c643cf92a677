/*
 * Runs a wizard dialog that records things leaving a store as a StoreReceipt. OnInitialize picks
 * the operation schemes the user may use, preloads things from a contract history or from one
 * thing id, and may hook a barcode reader. Things then come in through AddThing, which prices them
 * and calls Summary to recompute TotalPurchase. Changing Date or SelectedSchema runs SetSchema,
 * which reloads the number prefix and proposes the next receipt number. OnValidate checks the
 * pages, and OnSaving builds the receipt, may print the checked templates, saves it together with
 * the printed documents and may export it to XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ellenia.Core.Gui.Helpers;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Core.Gui;
using Ellenia.Core.Gui.Model.Common;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Gui.Helpers;
using Ellenia.Pawnshop.Gui.Model.Contracts;
using Ellenia.Pawnshop.Gui.View.Store;
using Ellenia.Core.Gui.Barcode;
using Ellenia.Pawnshop.Services.Model.Reports;
using System.IO;
using System.Windows.Input;

namespace Ellenia.Pawnshop.Gui.Model.Store
{
    public class RemoveThingViewModel : WizardDialogModel
    {
        private readonly IEventsService _eventsService;
        private readonly IStoreService _storeService;
        private readonly IConfigurationService _configurationService;

        /// <summary>
        /// Stays null unless barcodes for things are enabled and the dialog was not opened from a
        /// contract; OnClosed checks for null before unsubscribing.
        /// </summary>
        private IBarcodeReader _barcodeReader;
        /// <summary>
        /// Id of a single thing to preload; zero or less means nothing is preloaded when the dialog
        /// is not opened from a contract.
        /// </summary>
        private int _thingId;
        private DateTime _date;
        private string _numberPrefix;
        private string _receiptNo;
        private string _externalNo;
        private IList<InternalsScheme> _schemes;
        private InternalsScheme _selectedSchema;
        private decimal _totalPurchase;
        private Company _selectedPoint;
        private string _toPoint;
        private string _policeUnit;
        private string _policeman;
        private string _policeContact;

        /// <summary>
        /// Services are taken from the locator here, so the model needs them registered before it
        /// is built. Number and date fields are disabled for users without the role checked below.
        /// </summary>
        public RemoveThingViewModel(int idStore)
            : base(new RemoveThingView(), 3)
        {
            IdStore = idStore;

            _configurationService = ServiceLocator.GetService<IConfigurationService>();
            _storeService = ServiceLocator.GetService<IStoreService>();
            _eventsService = ServiceLocator.GetService<IEventsService>();

            OtherData = new OtherDataViewModel();
            AddThingCommand = new DelegateCommand(OnAddThing);
            EditThingCommand = new DelegateCommand(OnEditThing);
            DeleteThingCommand = new DelegateCommand(OnDeleteThing);

            Things = new ObservableCollection<ThingViewModel>();

            DisableNumberAndDate = !PrincipalHelper.Principal.IsInRole("610");
        }

        /// <summary>
        /// Stores the thing id before Show, because OnInitialize reads _thingId to decide which
        /// thing to preload.
        /// </summary>
        public bool Show(int thingId)
        {
            _thingId = thingId;
            return Show();
        }

        /// <summary>
        /// Non-null only when the dialog was opened for a contract; FromContract, DisableQuantity
        /// and IsSinglePoint all derive from this being set.
        /// </summary>
        private ContractHistory ContractHistory { get; set; }
        
        public bool FromContract
        {
            get { return ContractHistory != null; }
        }

        /// <summary>
        /// Stores the contract history before Show so that OnInitialize loads the contract's things
        /// and narrows the schemes.
        /// </summary>
        public bool Show(ContractHistory contractHistory)
        {
            ContractHistory = contractHistory;
            return Show();
        }

        protected override void OnInitialize()
        {
            // Setting Date runs SetSchema, but SelectedSchema is still null here, so prefix and
            // number are only cleared; the real number is fetched when SelectedSchema is assigned
            // below.
            Date = DateTime.Today;

            var schemes = _configurationService.GetInternalsSchemes(Global.IdCompany);
            // When IdStore is 1, schemes with ThingType 3 are excluded; for any other store only
            // ThingType 3 schemes are offered. Only outgoing (IsOut) schemes are ever listed.
            if (IdStore == 1)
            {
                if (FromContract)
                {
                    Schemes = schemes.Where(x => x.IsOut && x.ThingType != 3 && x.ReportType == 1).ToList();
                }
                else
                {
                    // Each role the user holds unlocks one ReportType. A user holding none of the
                    // three roles gets an empty list, SelectedSchema ends up null and page 0 fails
                    // with the choose-a-scheme message.
                    var reportTypes = new List<int>();
                    if (PrincipalHelper.Principal.IsInRole("240"))
                    {
                        reportTypes.Add(0);
                    }
                    if (PrincipalHelper.Principal.IsInRole("244"))
                    {
                        reportTypes.Add(1);
                    }
                    if (PrincipalHelper.Principal.IsInRole("245"))
                    {
                        reportTypes.Add(2);
                    }

                    Schemes = schemes.Where(x => x.IsOut && x.ThingType != 3 && reportTypes.Contains(x.ReportType)).ToList();
                }
            }
            else
            {
                Schemes = schemes.Where(x => x.IsOut && x.ThingType == 3).ToList();
            }
            // A scheme flagged IsDefault wins; otherwise the first listed one is used.
            // SelectedSchema must be set before things are added, because AddThing reads its
            // AllPieces flag.
            SelectedSchema = Schemes.FirstOrDefault(x => x.IsDefault);
            if (SelectedSchema == null)
            {
                SelectedSchema = Schemes.FirstOrDefault();
            }

            if (FromContract)
            {
                // Only contract things that still have stock (CurrentQuantity above zero) are
                // added, so things already fully issued are skipped.
                foreach (var item in ContractHistory.Contract.Things)
                {
                    var thing = _storeService.GetThing(item.Id, true);
                    if (thing.CurrentQuantity > decimal.Zero)
                    {
                        AddThing(thing);
                    }
                }
            }
            else
            {
                if (_thingId > 0)
                {
                    var thing = _storeService.GetThing(_thingId, true);
                    AddThing(thing);
                }
            }

            // The reader is hooked only for manual issues. BarcodeReaderStatus stays null when
            // barcodes are off, and becomes false when the configured port yields no reader.
            if (!FromContract && Global.Settings.BarCodeForThings)
            {
                _barcodeReader = BarcodeReader.Get(Global.Settings.BarCodeCOMName);
                BarcodeReaderStatus = _barcodeReader != null;
                if (BarcodeReaderStatus.Value)
                {
                    _barcodeReader.DataReceived += BarcodeReader_DataReceived;
                }
            }

            // An empty Company is placed first as the no-destination choice; the current company
            // is left out of the list.
            Points = new[] { new Company() }
                .Concat(_configurationService.GetCompanies(null).Where(x => !x.IsCurrent))
                .ToList();

            base.OnInitialize();
        }

        protected override bool OnCanceling()
        {
            // The && short-circuits, so base cancellation runs only after the user confirms giving
            // up the registration.
            return MessageBox.ShowQuestion("Czy na pewno chcesz zrezygnować z rejestracji wydania towaru?", View) && base.OnCanceling();
        }

        protected override void OnClosed()
        {
            // Unsubscribing stops scans that arrive after the dialog closes from reaching this
            // model.
            if (_barcodeReader != null)
            {
                _barcodeReader.DataReceived -= BarcodeReader_DataReceived;
            }

            base.OnClosed();
        }

        /// <summary>
        /// Page 0 holds the header and things, page 2 the other data; each nested Validate runs
        /// only when the enclosing check passed, so SelectedSchema is non-null wherever its members
        /// are read.
        /// </summary>
        protected override bool OnValidate(int page)
        {
            if (page == 0)
            {
                // Fails if any listed thing comes from a contract dated after the chosen issue
                // date.
                Validate(() => Date, x => Things.Any(y => y.Thing.Contract.Date > x), "Data wydania nie może być wcześniejsza od daty nabycia towarów");

                if (Validate(() => SelectedSchema, x => x == null, "Wybierz schemat operacji"))
                {
                    if (Validate(() => ReceiptNo, x => !Number.IsValidNumber(x, SelectedSchema.NumberType, SelectedSchema.NumberMinLength), "Brak lub nieprawidłowy format numeru dokumentu magazynowego"))
                    {
                        // A well-formed number may still be taken. The user is asked whether to
                        // move to the next number, and a refusal marks ReceiptNo with a duplicate
                        // error; the number is then replaced with the next free one from the store
                        // service.
                        if (_storeService.ExistStoreReceipt(new Number(ReceiptNo, NumberPrefix), Global.IdCompany))
                        {
                            if (!MessageBox.ShowQuestion("Dokument o podanym numerze już istnieje.\nCzy zmienić numer na kolejny?"))
                            {
                                Validate(() => ReceiptNo, x => true, "Dokument o podanym numerze już istnieje");
                            }

                            ReceiptNo = _storeService.GetNextStoreReceiptNo(Date, SelectedSchema.NumberType, NumberPrefix, Global.IdCompany).ToShortString();
                        }
                    }
                    Validate(() => ExternalNo, x => string.IsNullOrEmpty(x) && SelectedSchema.DocNoRequired, "Numer zewnętrzny jest obowiązkowy!");
                    // With a single point the destination is typed into ToPoint; otherwise it is
                    // picked from Points, and the empty first entry (Id 0 or null) counts as no
                    // choice. Either check applies only when the scheme requires a point.
                    Validate(() => ToPoint, x => string.IsNullOrEmpty(x) && IsSinglePoint && SelectedSchema.PointNoRequired, "Symbol punktu jest obowiązkowy!");
                    Validate(() => SelectedPoint, x => { return (SelectedPoint?.Id ?? 0) == 0 && !IsSinglePoint && SelectedSchema.PointNoRequired; }, "Symbol punktu jest obowiązkowy!");
                    if (Validate(() => Things, x => x.Count == 0, "Brak towarów do wydania"))
                    {
                        // Each issued quantity must be above zero and no more than the thing's
                        // available Quantity, e.g. 3 available allows 0.5 or 3 but not 0 or 4.
                        if (Validate(() => Things, x => x.Any(y => y.SaleQuantity <= decimal.Zero || y.SaleQuantity > y.Quantity), "Wprowadź poprawną ilości towaru"))
                        {
                            Validate(() => Things, x => x.Any(y => ThingDetailsModel.IsAuctionObligatory(y.Thing)), "Wydajesz towar dla którego wymagana jest aukcja internetowa", true);
                        }
                    }
                    // Raised after the checks so the view re-reads Things and shows the errors
                    // attached to it.
                    OnPropertyChanged(() => Things);
                }
            }
            if (page == 2)
            {
                Validate(() => OtherData, x => !x.RunValidation(), "Wprowadź inne dane");
            }

            return base.OnValidate(page);
        }

        protected override bool OnSaving()
        {
            // Built from the current page values; ReceiptNo and NumberPrefix are combined back
            // into one Number, as in the duplicate check.
            var receipt = new StoreReceipt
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
                ToPoint = ToPoint,
                PoliceUnit = PoliceUnit,
                Policeman = Policeman,
                PoliceContact = PoliceContact
            };

            // The empty first entry of Points has no real destination, so IdDestinationPoint is
            // set only for a picked company with a non-zero Id.
            if (SelectedPoint != null && SelectedPoint.Id != 0)
            {
                receipt.IdDestinationPoint = SelectedPoint.Id;
            }

            // One receipt item per listed thing. Things marked Sold get their status changed on
            // the Thing object itself before saving.
            foreach (var item in Things)
            {
                var ri = receipt.NewItem();
                ri.IdContract = item.Thing.Contract.Id;
                ri.Schema = SelectedSchema;
                ri.Thing = item.Thing;
                if (item.Sold)
                {
                    ri.Thing.Status = ThingStatus.Sold;
                }
                ri.Date = Date;
                ri.Amount = item.SaleValue;
                ri.Quantity = item.SaleQuantity;
                ri.RegDescription = string.Format("Wyd. towaru - {0}", ExternalNo);
                // Cash schemes put the whole receipt TotalPurchase into Balance on every item;
                // other schemes use zero.
                ri.Balance = SelectedSchema.CashOperation ? TotalPurchase : decimal.Zero;
                ri.ContractNo = item.Thing.Contract.ContractNo;
                ri.SetIdentityData(OtherData.UserSymbol);

                receipt.Items.Add(ri);
            }

            var documents = new List<Document>();
            // Printing happens before saving so that the generated documents can be passed to
            // SaveStoreReceipt and stored with the receipt.
            List<Template> checkedTemplates = SelectedSchema.Templates.Where(x => x.IsChecked).ToList();
            if (checkedTemplates.Count > 0)
            {
                ReportViewer.DoPrintout(viewer =>
                {
                    viewer
                        .AddPlainCodes(new StoreReceiptCodes(Global.Pawnshop.Symbol).GetItemCodes(receipt))
                        .AddTableCodes(new StoreReceiptItemCodes(Global.Settings, Global.ThingCategories, Global.ThingMarks, Global.ThingParameters).GetTableCodes(receipt.Items))
                        .AddTableCodes(new StoreReceiptSummaryCodes(Global.ThingCategories).GetTableCodes(GetSummaryByCategory(receipt)));

                    // Contract-specific codes are added only when the dialog was opened from a
                    // loan or purchase history; a manual issue prints receipt codes only.
                    var loan = ContractHistory as LoanHistory;
                    if (loan != null)
                    {
                        viewer.AddPlainCodes(new LoanCodes(Global.Settings).GetItemCodes(loan));
                    }
                    else
                    {
                        var purchase = ContractHistory as PurchaseHistory;
                        if (purchase != null)
                        {
                            viewer.AddPlainCodes(new PurchaseCodes(Global.Settings).GetItemCodes(purchase));
                        }
                    }

                    viewer.Generate(checkedTemplates, documents);
                });
            }

            _storeService.SaveStoreReceipt(receipt, documents, OtherData.Schedule);
            MainWindowModel.Current.RefreshBalance();

            // Export runs only after the receipt is saved, and DoExport catches its own errors, so
            // a failed export leaves the saved receipt in place.
            if (SelectedSchema.Export == 1)
            {
                // Slashes in the full receipt number are replaced with dots because a slash would
                // be read as a folder separator in the file name.
                string exportFileName = "Magazyn - wydanie towaru " + receipt.ReceiptNo.ToFullString().Replace("/", ".");
                if (!string.IsNullOrEmpty(receipt.ToPoint))
                {
                    exportFileName += " - " + receipt.ToPoint;
                }

                DoExport(exportFileName, ".xml", (file, xslt) =>
                {
                    StoreReceiptSerializer.SerializeXML(receipt).Export(file, xslt);
                });
            }

            return base.OnSaving();
        }

        /// <summary>
        /// Page 1 is visited only for store-shift schemes; otherwise the wizard jumps from page 0
        /// straight to page 2, and OnBack mirrors the same step.
        /// </summary>
        protected override bool OnNext()
        {
            SelectedPage += SelectedSchema.IsStoreShift ? 1 : 2;
            return true;
        }

        protected override bool OnBack()
        {
            SelectedPage -= SelectedSchema.IsStoreShift ? 1 : 2;
            return true;
        }

        public OtherDataViewModel OtherData { get; set; }
        public bool? BarcodeReaderStatus { get; set; }

        public bool DisableQuantity
        {
            get { return ContractHistory != null; }
        }

        private int IdStore { get; set; }
        public bool DisableNumberAndDate { get; set; }

        /// <summary>
        /// Changing the date runs SetSchema, which overwrites any typed receipt number with the
        /// next number for the new date.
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
        /// Changing the scheme also runs SetSchema, so prefix and receipt number follow the chosen
        /// scheme.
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
            get { return _selectedPoint; }
            set { SetProperty(ref _selectedPoint, value, () => SelectedPoint); }
        }

        public string ToPoint
        {
            get { return _toPoint; }
            set { SetProperty(ref _toPoint, value, () => ToPoint); }
        }

        public IList<Company> Points { get; set; }

        /// <summary>
        /// True when the pawnshop has one point or the dialog came from a contract; it selects
        /// which destination field OnValidate requires.
        /// </summary>
        public bool IsSinglePoint
        {
            get { return Global.Pawnshop.TotalCount == 1 || FromContract; }
        }

        public ObservableCollection<ThingViewModel> Things { get; set; }
        public ThingViewModel SelectedThing { get; set; }

        public string PoliceUnit
        {
            get { return _policeUnit; }
            set { SetProperty(ref _policeUnit, value, () => PoliceUnit); }
        }

        public string Policeman
        {
            get { return _policeman; }
            set { SetProperty(ref _policeman, value, () => Policeman); }
        }

        public string PoliceContact
        {
            get { return _policeContact; }
            set { SetProperty(ref _policeContact, value, () => PoliceContact); }
        }
        #region AddThingCommand

        public DelegateCommand AddThingCommand { get; set; }

        /// <summary>
        /// Ids already listed are passed to the picker, together with the contract number when
        /// there is one, and each picked thing is reloaded and priced through AddThing.
        /// </summary>
        private void OnAddThing()
        {
            var model = new StoreListViewModel();

            if (model.Show(Things.Select(x => x.Thing.Id).ToArray(), false, IdStore, ContractHistory?.Contract.ContractNo))
            {
                foreach (var id in model.ThingIds)
                {
                    var item = _storeService.GetThing(id, true);
                    AddThing(item);
                }
            }
        }

        #endregion

        #region EditThingCommand

        public DelegateCommand EditThingCommand { get; set; }

        private void OnEditThing()
        {
            // The command parameter carries the row; anything that is not a ThingViewModel is
            // ignored.
            var item = EditThingCommand.Parameter as ThingViewModel;
            if (item != null)
            {
                // The details dialog is shown with the thing's full Quantity rather than the
                // amount still in stock.
                item.Quantity = item.Thing.Quantity;

                if (IdStore == 1)
                {
                    new ThingDetailsModel(true).Show(item);
                }
                else
                {
                    new PreciousMetalsDetailsViewModel(true).Show(item);
                }

                item.Quantity = item.Thing.CurrentQuantity ?? 0; // reset to current quantity in store

                // Called with null, so no alienation is redistributed; the total is only
                // recomputed from the stored values.
                Summary(null);
            }
        }

        #endregion

        #region DeleteThingCommand

        public DelegateCommand DeleteThingCommand { get; set; }

        private void OnDeleteThing()
        {
            var item = DeleteThingCommand.Parameter as ThingViewModel;
            if (item != null)
            {
                Things.Remove(item);
                // Called with null: remaining rows keep their AlienationValue and only
                // TotalPurchase is recomputed.
                Summary(null);
            }
        }

        #endregion

        /// <summary>
        /// The XML goes to ExportsPath plus name and extension, and the stylesheet path is the same
        /// name with .xslt under the xslt subfolder. Any exception is shown to the user instead of
        /// being thrown.
        /// </summary>
        private void DoExport(string name, string ext, Action<string, string> action)
        {
            try
            {
                string file = Folders.ExportsPath + name + ext;
                string xslt = Path.Combine(Folders.ExportsPath, "xslt\\") + name + ".xslt";
                using (new OverrideCursor(Cursors.Wait))
                {
                    action(file, xslt);
                }

                ExportMessageBox.ShowMessage(string.Format(Core.Gui.Properties.Resources.MODULE_LIST_EXPORT_MESSAGE, file), file);
            }
            catch (Exception ex)
            {
                MessageBox.ShowError(Core.Gui.Properties.Resources.MODULE_LIST_EXPORT_ERROR, ex);
            }
        }

        /// <summary>
        /// A scan is first tried as a thing barcode, excluding things already listed; a match is
        /// added only when its contract belongs to the current company, and the handler stops
        /// either way.
        /// </summary>
        private void BarcodeReader_DataReceived(object sender, DataReceivedArgs e)
        {
            ActionExtensions.RunOnce(() =>
            {
                var thing = _storeService.GetThingByBarcode(e.Data, true, Things.Select(x => x.Thing.Id).ToArray());
                if (thing != null)
                {
                    if (thing.Contract.IdCompany == Global.IdCompany)
                    {
                        AddThing(thing);
                    }
                    return;
                }

                // Otherwise the scan is read as a contract number: no remaining things does
                // nothing, exactly one is added directly, and several open the picker narrowed to
                // that contract.
                var number = Number.ParseExact(e.Data);
                if (number != null)
                {
                    var found = Things.Select(x => x.Thing.Id).ToArray();
                    var things = _storeService.GetThingsForContract(number, true, found);
                    if (things.Count == 0)
                    {
                        return;
                    }
                    if (things.Count() == 1)
                    {
                        AddThing(things.First());
                        return;
                    }

                    var model = new StoreListViewModel();
                    if (model.Show(found, false, IdStore, number))
                    {
                        foreach (var id in model.ThingIds)
                        {
                            thing = _storeService.GetThing(id, true);
                            AddThing(thing);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Things with a stored AlienationValue keep it as their sale value; the rest get one
        /// derived from the contract's loan history.
        /// </summary>
        private void AddThing(Thing item)
        {
            var model = new ThingViewModel(item, SelectedSchema != null && SelectedSchema.AllPieces);
            if (!item.AlienationValue.HasValue)
            {
                var history = _eventsService.GetLoanHistory(item.Contract.Id);
                // The initial fee type of the first Alienation event decides below whether the
                // contract amount or only the loan amount is the base.
                int? FILTERINITIALFEETYPESURPLUS = (history.Events.OfType<Alienation>().FirstOrDefault()?.Schema as EventScheme)?.InitialFeeType;

                // The setting chooses whether late payment fees count in the amount to pay.
                decimal contractAmount = Global.Settings.IncludeLatePaymentFeeForSurplus ? history.State.Total.ToPay : history.State.TotalWithoutLatePaymentFee.ToPay;
                decimal bailiffFeeWithContractAmount = ((AlienationTypes)FILTERINITIALFEETYPESURPLUS.GetValueOrDefault()).IsOneOf(AlienationTypes.LoanAndCosts, AlienationTypes.LoanAndCostsAndRefund) ? contractAmount : history.State.Amount.ToPay;
                decimal TotalAlienationValueThings = history.Loan.Things.Where(x => x.AlienationTotalValue.HasValue).Sum(x => x.AlienationTotalValue.GetValueOrDefault());
                decimal SurplusSaleAmount = history.State.Sale.Total(Global.Settings.CalculateSurplusFromSaleNet)
                                            - contractAmount;
                // Base plus repaid loan minus the alienation value already set on the loan's
                // things, floored at zero. Example: base 500, repaid 0, already set 200 gives 300;
                // for a thing with Quantity 3 the unit SaleValue becomes 100.
                decimal AlienationValue = Math.Max(0, bailiffFeeWithContractAmount + history.State.Sale.RepaidLoan - TotalAlienationValueThings);
                model.AutoAlienation = new AutoAlienation
                {
                    PawnsAfterSaleFee = history.Loan.PawnsAfterSaleFee.GetValueOrDefault(),
                    SurplusAmount = SurplusSaleAmount,
                    AlienationValue = AlienationValue
                };
                model.SaleValue = AlienationValue / item.Quantity;
            }
            else
            {
                model.SaleValue = item.AlienationValue.Value;
            }
            // The row is added and subscribed before Summary runs, so later sale value edits
            // re-run the distribution for that row's contract.
            Things.Add(model);
            model.SaleValueChanged += (a, b) => Summary(a as ThingViewModel);
            Summary(model);
        }

        /// <summary>
        /// Sums SaleQuantity times AlienationValue over all rows into TotalPurchase. When a priced
        /// row is given, rows of the same contract first get new AlienationValues from that row's
        /// AutoAlienation.
        /// </summary>
        private void Summary(ThingViewModel selectedModel)
        {
            decimal total = 0;
            AutoAlienation alienation = null;
            foreach (var thing in Things)
            {
                // All rows of the selected row's contract draw from one AutoAlienation, copied
                // once per call, so each row's share is subtracted before the next row in list
                // order.
                if (selectedModel != null && selectedModel.AutoAlienation != null && thing.Thing.Contract.Id == selectedModel.Thing.Contract.Id)
                {
                    if (alienation == null)
                    {
                        alienation = selectedModel.AutoAlienation.Copy();
                    }
                    // Example: alienation 300, surplus 60, fee 10, Quantity 3, SaleValue 120,
                    // SaleQuantity 3. Then alienationValue is min(100, 120) = 100 and surplusValue
                    // is 20 + 120 = 140.
                    decimal alienationValue = Math.Min(alienation.AlienationValue / thing.Quantity, thing.SaleValue);
                    decimal surplusValue = alienation.SurplusAmount / thing.Quantity + thing.SaleValue;
                    // The decimal constant is 0.01, so the fee is a rate applied to a non-negative
                    // surplus: 0.01 × 10 × 140 = 14, rounded to two places away from zero; the
                    // row's AlienationValue becomes 114.
                    decimal PawnsAfterSaleFee = Math.Round(new decimal(1, 0, 0, false, 2) * alienation.PawnsAfterSaleFee * Math.Max(surplusValue, decimal.Zero), 2, MidpointRounding.AwayFromZero);
                    thing.AlienationValue = alienationValue + PawnsAfterSaleFee;
                    // Continuing the example, 300 − 3 × 100 leaves 0 for later rows of the
                    // contract, and surplus drops to 60 − 420 = −360, which the Max above treats
                    // as zero.
                    alienation.AlienationValue -= thing.SaleQuantity * alienationValue;
                    alienation.SurplusAmount -= thing.SaleQuantity * surplusValue;
                }
                // Rows without an AlienationValue add nothing; with the example the total grows by
                // 3 × 114 = 342.
                total += thing.SaleQuantity * thing.AlienationValue.GetValueOrDefault();
            }
            TotalPurchase = total;

            this.RaiseCanExecuteCommand();
        }

        /// <summary>
        /// Called from both the Date and SelectedSchema setters, so it must cope with a null
        /// scheme, which clears prefix and number.
        /// </summary>
        private void SetSchema()
        {
            if (SelectedSchema != null)
            {
                NumberPrefix = SelectedSchema.NumberPrefix;
                ReceiptNo = _storeService.GetNextStoreReceiptNo(Date, SelectedSchema.NumberType, NumberPrefix, Global.IdCompany).ToShortString();
            }
            else
            {
                NumberPrefix = "";
                ReceiptNo = "";
            }
        }

        /// <summary>
        /// Groups receipt items by thing category for the summary table. Unit is taken from the
        /// group's first item; AlienationQuantity sums the things' full Quantity, while Quantity
        /// and Value use the issued amounts, e.g. two items of 2 at 50 give Quantity 4 and Value
        /// 200.
        /// </summary>
        private IList<StoreReceiptSummary> GetSummaryByCategory(StoreReceipt receipt)
        {
            return receipt.Items
                .GroupBy(x => x.Thing.Category)
                .Select(x =>
                {
                    var f = x.First();
                    return new StoreReceiptSummary
                    {
                        Category = x.Key,
                        Unit = f.Thing.Unit,
                        AlienationQuantity = x.Sum(y => y.Thing.Quantity),
                        AlienationValue = x.Sum(y => y.Quantity * (y.Thing.AlienationValue ?? 0)),
                        Quantity = x.Sum(y => y.Quantity),
                        Value = x.Sum(y => y.Quantity * y.Amount)
                    };
                }).ToList();
        }
    }
}
