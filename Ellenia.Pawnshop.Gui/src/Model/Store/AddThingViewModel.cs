/*
 * Runs a three-page wizard that registers goods taken into a store as one internal document with a
 * list of item rows, then saves it through the events service. Rows come from manual entry, the
 * barcode reader, a store receipt chosen from a list, or an XML export file. Every path that adds
 * a row hooks its value-change event, so TotalPurchaseValue stays equal to the sum of quantity
 * times value. Changing the date or the schema recomputes the document number and re-types the
 * rows. Page 0 is validated field by field before saving. OnSaving prints the checked templates
 * first and passes the printed documents to SaveContract.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Security.Principal;

using Ellenia.Core.Gui;
using Ellenia.Core.Gui.Barcode;
using Ellenia.Core.Gui.Helpers;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Model.Common;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Gui.View.Store;
using Ellenia.Pawnshop.Gui.Model.Common;
using Ellenia.Pawnshop.Gui.Model.Contracts;

using Internal = Ellenia.Pawnshop.Services.Model.Contracts.Internal;
using Event = Ellenia.Pawnshop.Services.Model.Events.Event;
using Ellenia.Pawnshop.Services.Model.Reports;
using System.Xml.Linq;
using MessageBox = Ellenia.Core.Gui.Model.Base.MessageBox;

namespace Ellenia.Pawnshop.Gui.Model.Store
{
    /// <summary>
    /// Wizard model for one store, given by IdStore; the base gets the view and a page count of 3,
    /// and page 1, customer data, is skipped when the schema hides it.
    /// </summary>
    public class AddThingViewModel : WizardDialogModel
    {
        private readonly IEventsService _eventsService;
        private readonly IStoreService _storeService;
        private readonly IConfigurationService _configurationService;

        /// <summary>
        /// Stays null when barcodes for things are switched off or no reader is returned for the
        /// configured port; OnClosed checks for null before unhooking.
        /// </summary>
        private IBarcodeReader _barcodeReader;

        /// <summary>
        /// Backing field for the chosen store receipt; null or 0 means no receipt, which keeps rows
        /// editable for every user.
        /// </summary>
        private int? _selectedReceiptId;
        private DateTime _date;
        private string _numberPrefix;
        private string _contractNo;
        private string _externalNo;
        private string _fromPoint;

        private IList<InternalsScheme> _schemes;
        private InternalsScheme _selectedSchema;

        private decimal _totalPurchaseValue;

        /// <summary>
        /// Backing field for the rows bound to the grid; it is replaced as a whole when a receipt
        /// or file is loaded, not cleared in place.
        /// </summary>
        private ObservableCollection<ThingViewModel> _things;

        /// <summary>
        /// Only fetches services and builds sub-models and commands here; data loading waits for
        /// OnInitialize. Add, edit and delete share EnableDataModification as their can-execute
        /// rule, while import is always enabled.
        /// </summary>
        public AddThingViewModel(int idStore) :
            base(new AddThingView(), 3)
        {
            this.IdStore = idStore;

            _configurationService = ServiceLocator.GetService<IConfigurationService>();

            _storeService = ServiceLocator.GetService<IStoreService>();

            _eventsService = ServiceLocator.GetService<IEventsService>();

            this.CustomerData = new CustomerDataViewModel(true, true);

            this.OtherData = new OtherDataViewModel();

            this.AddThingCommand = new DelegateCommand(OnAddThing, () => EnableDataModification);

            this.DeleteThingCommand = new DelegateCommand(OnDeleteThing, () => EnableDataModification);

            this.EditThingCommand = new DelegateCommand(OnEditThing, () => EnableDataModification);

            this.ImportDataCommand = new DelegateCommand(OnImportData);

            // Number and date stay editable only for a principal in role "610".
            this.DisableNumberAndDate = !PrincipalHelper.Principal.IsInRole("610");
        }

        protected override void OnInitialize()
        {
            // Date is set while SelectedSchema is still null, so SetSchema clears prefix and
            // number here; Things is also null, which is why SetSchema checks it.
            this.Date = DateTime.Today;

            var schemes = _configurationService.GetInternalsSchemes(Global.IdCompany);

            // Store 1 lists incoming schemes whose thing type is not 3; any other store lists only
            // incoming schemes with thing type 3.
            this.Schemes = IdStore == 1
                ? schemes.Where(x => x.IsIn && x.ThingType != 3).ToList()
                : schemes.Where(x => x.IsIn && x.ThingType == 3).ToList();

            // A scheme flagged as default wins, then the first in the list; with an empty list the
            // schema stays null and the number stays empty. Setting it runs SetSchema, which
            // fetches the next number.
            this.SelectedSchema =
                this.Schemes.FirstOrDefault(x => x.IsDefault) ??
                this.Schemes.FirstOrDefault();

            // StartingThings keeps this same instance, so clearing a receipt later restores these
            // rows together with any rows added to it before a receipt was chosen.
            this.StartingThings = this.Things = new ObservableCollection<ThingViewModel>();

            // The wizard opens with one blank row, typed by the schema chosen above.
            this.OnAddThing();

            if (Global.Settings.BarCodeForThings)
            {
                _barcodeReader = BarcodeReader.Get(Global.Settings.BarCodeCOMName);
                // BarcodeReaderStatus stays null when the feature is off, and is true or false
                // when a reader was or was not obtained.
                this.BarcodeReaderStatus = _barcodeReader != null;

                if (BarcodeReaderStatus.Value)
                {
                    _barcodeReader.DataReceived += BarcodeReader_DataReceived;
                }
            }
            // Loaded last, after the rows exist, because picking a receipt from this list replaces
            // Things through the SelectedReceiptId setter.
            this.StoreReceipts = _storeService.GetStoreReceiptsToUse(Global.IdCompany, IdStore);

            base.OnInitialize();
        }

        protected override bool OnCanceling()
        {
            // The && means base.OnCanceling is consulted only after the user confirms leaving.
            return MessageBox.ShowQuestion("Czy na pewno chcesz zrezygnować z rejestracji przyjęcia towaru?", View)
                && base.OnCanceling();
        }

        protected override void OnClosed()
        {
            // Unhooks the scan handler so a reader kept by BarcodeReader.Get no longer calls into
            // this closed wizard.
            if (_barcodeReader != null)
            {
                _barcodeReader.DataReceived -= BarcodeReader_DataReceived;
            }
            base.OnClosed();
        }

        protected override bool OnValidate(int page)
        {
            if (page == 0)
            {
                // Each nested check runs only when the Validate call before it returned true, so
                // the number checks are skipped without a schema.
                if (Validate(() => SelectedSchema, x => (x == null), "Wybierz schemat operacji"))
                {
                    if (Validate(() => ContractNo, x => !Number.IsValidNumber(x, SelectedSchema.NumberType, SelectedSchema.NumberMinLength),
                        "Brak lub nieprawidłowy format numeru dokumentu magazynowego"))
                    {
                        // The number is looked up together with the prefix, so the same digits
                        // under another prefix are a different document.
                        if (_eventsService.Exist(new Number(this.ContractNo, this.NumberPrefix), Global.IdCompany))
                        {
                            if (!MessageBox.ShowQuestion("Dokument o podanym numerze już istnieje.\nCzy zmienić numer na kolejny?"))
                            {
                                Validate(() => ContractNo, x => true, "Dokument o podanym numerze już istnieje");
                            }

                            // After the question, whatever the answer, ContractNo is reassigned
                            // from GetNextInternalNumber for the current date, schema type and
                            // prefix.
                            this.ContractNo = _eventsService.GetNextInternalNumber(this.Date, SelectedSchema.NumberType, this.NumberPrefix, Global.IdCompany).ToShortString();
                        }
                    }

                    // With a single point the source point is typed in, so FromPoint is required;
                    // with several points a receipt from the list is required instead, under the
                    // same PointNoRequired flag.
                    if (IsSinglePoint)
                    {
                        Validate(() => ExternalNo, x => string.IsNullOrEmpty(x) && SelectedSchema.DocNoRequired,
                            "Numer źródłowy jest obowiązkowy!");

                        Validate(() => FromPoint, x => string.IsNullOrEmpty(x) && SelectedSchema.PointNoRequired,
                            "Symbol punktu jest obowiązkowy!");
                    }
                    else
                    {
                        Validate(() => ExternalNo, x => string.IsNullOrEmpty(x) && SelectedSchema.DocNoRequired,
                            "Numer źródłowy jest obowiązkowy!");

                        Validate(() => SelectedReceiptId, x => !SelectedReceiptId.HasValue && SelectedSchema.PointNoRequired,
                            "Wybierz dokument z listy przypisanych do punktu dokumentów!");
                    }

                    // Builds the optional " from point" part of the message, empty when FromPoint
                    // is empty.
                    string doc = string.IsNullOrEmpty(FromPoint) ? "" : ($" z punktu {FromPoint}");
                    // Reports an already imported source number only when ExternalNo is set and
                    // the schema's uniqueness is not Disabled; whether the schema has it Enabled
                    // goes in as the last argument.
                    Validate(() => ExternalNo, x => !string.IsNullOrEmpty(x) && SelectedSchema.DocNoUniqueness != SalesWarning.Disabled &&
                        _eventsService.ExistsInternal(FromPoint, ExternalNo, Global.IdCompany),
                        $"Dokument o numerze {ExternalNo}{doc} został już zaimportowany.",
                        SelectedSchema.DocNoUniqueness == SalesWarning.Enabled);

                    // Row checks run in order and stop at the first one that fails: no rows, a
                    // blank description, a missing category when categories are mandatory, then a
                    // quantity of zero or less.
                    if (Validate(() => this.Things, x => (x.Count == 0),
                        "Wprowadź dane towarów"))
                    {
                        if (Validate(() => this.Things, x => x.Any(y => string.IsNullOrWhiteSpace(y.Description)),
                            "Wprowadź dane opisu towaru"))
                        {
                            if (Validate(() => this.Things, x =>
                                Global.Settings.MandatoryCategories && x.Any(y => y.Category == 0),
                                "Wprowadź kategorię towaru"))
                            {
                                if (Validate(() => this.Things, x => x.Any(y => y.Quantity <= 0),
                                    "Wprowadź poprawną ilości towaru"))
                                {
                                    // The zero-value question is asked only while the wizard is on
                                    // page 0; declining returns false and skips base.OnValidate.
                                    if (this.SelectedPage == 0)
                                    {
                                        if (Things.Any(y => y.AlienationValue == 0M) &&
                                            !MessageBox.ShowQuestion("Nie określiłeś wartości towaru. Czy na pewno chcesz kontynuować?"))
                                        {
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Raised after the checks so the grid bound to Things picks up their results.
                    OnPropertyChanged(() => this.Things);
                }
            }
            if (page == 2)
            {
                // Page 2 delegates to the other-data sub-model's own RunValidation.
                Validate(() => OtherData, x => !x.RunValidation(),
                    "Wprowadź inne dane");
            }

            return base.OnValidate(page);
        }

        protected override bool OnSaving()
        {
            // Builds the document from the wizard state; Balance is minus the total only for cash
            // schemes, for example a total of 150.00 gives -150.00, otherwise 0.
            var internalOperation = new Internal
            {
                ContractNo = new Number(ContractNo, NumberPrefix),
                ContractSubType = SelectedSchema.ThingType,
                ExternalNo = ExternalNo,
                Schema = SelectedSchema,
                Date = this.Date,
                Amount = TotalPurchaseValue,
                Balance = SelectedSchema.CashOperation ? -TotalPurchaseValue : 0,
                Description = OtherData.AdditionalInfo,
                StatusDate = this.Date,
                RegDescription = $"Przyj. towaru - {ExternalNo}",
                IdStore = IdStore,
                DocType = this.SelectedSchema.SubType,
                IdReceipt = SelectedReceiptId,
                FromPoint = FromPoint,
                Customer = this.CustomerData.Customer
            };

            // Every row is copied into a new thing owned by the document, joining view-model
            // fields with barcode, picture, auction and price data from the wrapped Thing.
            foreach (var i in this.Things)
            {
                var thing = internalOperation.NewThing(i.Description, i.MoreDescription, i.Category, i.Type, i.Quantity, i.Unit, null,
                        i.AlienationValue, i.NetValue, i.Thing.Barcode, 5, i.Thing.Picture,
                        i.Thing.Auction1, i.Thing.Auction2, i.Thing.Auction3, i.Thing.Price, i.IdMark, i.IdStore, i.Trial, i.VatRate,
                        i.Identifier, i.Thing.Parameters);

                internalOperation.Things.Add(thing);
            }

            var documents = new List<Ellenia.Core.Services.Model.Config.Document>();
            // Only templates ticked on the chosen schema are printed, and an empty selection skips
            // the viewer entirely.
            var checkedTemplates = SelectedSchema.Templates.Where(x => x.IsChecked).ToList();

            if (checkedTemplates.Count > 0)
            {
                // With no receipt chosen no entry matches, so storeReceipt is null and the codes
                // get a null company id through ?.
                var storeReceipt = StoreReceipts.FirstOrDefault(x => x.Id == SelectedReceiptId);
                ReportViewer.DoPrintout(viewer => viewer
                    .AddPlainCodes(new InternalCodes(Global.Pawnshop.Symbol, storeReceipt?.IdCompany).GetItemCodes(internalOperation))
                    .AddTableCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions)
                        .GetTableCodes(internalOperation.Things))
                    .Generate(checkedTemplates, documents));
            }

            // Identity data is set after printing and before SaveContract, which gets the document
            // together with the printed documents.
            internalOperation.SetIdentityData(OtherData.UserSymbol);

            _eventsService.SaveContract(internalOperation, documents, OtherData.Schedule);

            // Refreshes the main window balance, which a cash schema has just changed.
            MainWindowModel.Current.RefreshBalance();

            return base.OnSaving();
        }

        protected override bool OnNext()
        {
            // Steps by 2 from page 0 when the schema hides customer data, so page 1 is skipped; on
            // page 1 it always steps by 1.
            this.SelectedPage = this.SelectedPage +
                (ShowCustomerData || this.SelectedPage != 0 ? 1 : 2);

            return true;
        }

        protected override bool OnBack()
        {
            // Mirrors OnNext: from page 2 it steps back by 2 when customer data is hidden.
            this.SelectedPage = this.SelectedPage -
                (ShowCustomerData || this.SelectedPage != 2 ? 1 : 2);

            return true;
        }

        private int IdStore { get; set; }

        #region CustomerData
        public CustomerDataViewModel CustomerData { get; set; }

        public bool ShowCustomerData
        {
            // Without a schema there is no customer page.
            get { return SelectedSchema?.ShowCustomerData ?? false; }
        }
        #endregion

        #region OtherData
        public OtherDataViewModel OtherData { get; set; }
        #endregion



        /// <summary>
        /// Bound state of the barcode reader: null when the feature is off, otherwise whether a
        /// reader was obtained.
        /// </summary>
        public bool? BarcodeReaderStatus { get; set; }

        public int? SelectedReceiptId
        {
            get { return _selectedReceiptId; }
            // Setting a receipt replaces the rows with its items; null or 0 makes the loader
            // return null, so LoadThings restores StartingThings.
            set
            {
                SetProperty(ref _selectedReceiptId, value, () => SelectedReceiptId);

                LoadThings(() => _selectedReceiptId > 0 ? _storeService.GetStoreReceipt(_selectedReceiptId.Value) : null);

                // Command states and read-only flags all depend on EnableDataModification, which
                // reads the receipt id, so they are refreshed here.
                AddThingCommand.RaiseCanExecuteCommand();
                EditThingCommand.RaiseCanExecuteCommand();
                DeleteThingCommand.RaiseCanExecuteCommand();

                OnPropertyChanged(() => IsCategoryReadOnly);
                OnPropertyChanged(() => IsDescriptionReadOnly);
                OnPropertyChanged(() => IsQuantityReadOnly);
                OnPropertyChanged(() => IsValueReadOnly);
            }
        }

        public IList<StoreReceiptsToUseView> StoreReceipts { get; set; }

        /// <summary>
        /// True when the pawnshop has exactly one point, which switches page 0 validation between
        /// typed point fields and the receipt list.
        /// </summary>
        public bool IsSinglePoint => (Global.Pawnshop.TotalCount == 1);

        /// <summary>
        /// Set in the constructor from role "610" and bound by the view.
        /// </summary>
        public bool DisableNumberAndDate { get; set; }

        public DateTime Date
        {
            get { return _date; }
            // Runs SetSchema after each change, so the suggested number follows the date.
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

        public string ContractNo
        {
            get { return _contractNo; }
            set { SetProperty(ref _contractNo, value, () => ContractNo); }
        }

        public string ExternalNo
        {
            get { return _externalNo; }
            set { SetProperty(ref _externalNo, value, () => ExternalNo); }
        }
        public string FromPoint
        {
            get { return _fromPoint; }
            set { SetProperty(ref _fromPoint, value, () => FromPoint); }
        }

        public IList<InternalsScheme> Schemes
        {
            get { return _schemes; }
            set { SetProperty(ref _schemes, value, () => Schemes); }
        }

        public InternalsScheme SelectedSchema
        {
            get { return _selectedSchema; }
            // Runs SetSchema, which resets prefix and number and re-types existing rows to the new
            // schema.
            set
            {
                SetProperty(ref _selectedSchema, value, () => SelectedSchema);
                SetSchema();
            }
        }

        public decimal TotalPurchaseValue
        {
            get { return _totalPurchaseValue; }
            set { SetProperty(ref _totalPurchaseValue, value, () => TotalPurchaseValue); }
        }

        /// <summary>
        /// The collection created in OnInitialize, held so LoadThings can restore it when a receipt
        /// is cleared.
        /// </summary>
        private ObservableCollection<ThingViewModel> StartingThings { get; set; }

        public ObservableCollection<ThingViewModel> Things
        {
            get { return _things; }
            set { SetProperty(ref _things, value, () => this.Things); }
        }

        public ThingViewModel SelectedThing { get; set; }

        /// <summary>
        /// Rows stay editable for a principal in role "227", or when no receipt is chosen.
        /// </summary>
        public bool EnableDataModification =>
            PrincipalHelper.Principal.IsInRole("227") ||
            (SelectedReceiptId == null || SelectedReceiptId == 0);

        /// <summary>
        /// Store 2 always keeps the category read-only, even when other fields can be edited.
        /// </summary>
        public bool IsCategoryReadOnly => IdStore == 2 || !EnableDataModification;

        public bool IsDescriptionReadOnly => !EnableDataModification;
        public bool IsQuantityReadOnly => !EnableDataModification;
        public bool IsValueReadOnly => !EnableDataModification;

        #region AddThingCommand
        public DelegateCommand AddThingCommand { get; set; }

        private void OnAddThing()
        {
            AddThing(GetNewThing());
        }

        /// <summary>
        /// Wraps a Thing in a row model and sets its percent from the schema's profit rate when
        /// there is one.
        /// </summary>
        private void AddThing(Thing thing)
        {
            var model = new ThingViewModel(thing, false);

            if (SelectedSchema?.ProfitRate != null)
            {
                model.Precent = SelectedSchema.ProfitRate.Value;
            }
            AddThing(model);
        }

        /// <summary>
        /// Each row gets its own handler that recomputes the total over all rows as quantity times
        /// value, counting rows without a value as 0.
        /// </summary>
        private void AddThing(ThingViewModel model)
        {
            model.AlienationValueChanged += (a, b) => TotalPurchaseValue =
                Things.Sum(x => x.AlienationValue.HasValue ? x.Quantity * x.AlienationValue.Value : 0);

            Things.Add(model);
        }

        private Thing GetNewThing()
        {
            // Without a schema the type falls back to 2, and the VAT rate follows that type.
            var type = SelectedSchema?.ThingType ?? 2;

            return new Thing
            {
                IdStore = IdStore,
                Status = ThingStatus.New,
                Type = type,
                Contract = new Internal { ContractNo = new Number(ContractNo, NumberPrefix) },
                VatRate = Global.Settings.VatRateFor(type)
            };
        }
        #endregion

        #region DeleteThingCommand
        public DelegateCommand DeleteThingCommand { get; set; }

        private void OnDeleteThing()
        {
            // Anything other than a row model in the command parameter is ignored.
            var thing = DeleteThingCommand.Parameter as ThingViewModel;
            if (thing != null)
            {
                Things.Remove(thing);

                // Recomputed here because removing a row raises no value-change event on it.
                TotalPurchaseValue = Things.Sum(x => x.AlienationValue.HasValue ? x.Quantity * x.AlienationValue.Value : 0);
            }
        }
        #endregion

        #region EditThingCommand
        public DelegateCommand EditThingCommand { get; set; }

        private void OnEditThing()
        {
            // A row in the parameter is edited; without one a new row is prepared and added only
            // if the dialog confirms.
            var thing = EditThingCommand.Parameter as ThingViewModel;

            if (thing != null)
            {
                // Copies the row's current edits into the wrapped Thing before the dialog opens on
                // it.
                thing.Thing.Description = thing.Description;
                thing.Thing.Category = thing.Category;
                thing.Thing.Unit = thing.Unit;
                thing.Thing.AlienationValue = thing.AlienationValue;
                thing.Thing.Quantity = thing.Quantity;
            }
            else
            {
                thing = new ThingViewModel(GetNewThing(), false);

                if (SelectedSchema.ProfitRate != null)
                {
                    thing.Precent = SelectedSchema.ProfitRate.Value;
                }
            }

            bool isGoodsStore = IdStore == 1;
            // Store 1 opens the goods dialog carrying this wizard's quantity and value read-only
            // flags; other stores open the precious metals dialog.
            var thingView = isGoodsStore ? (AbstractThingDetailsModel)new ThingDetailsModel(true) { IsQuantityReadOnly = IsQuantityReadOnly, IsValueReadOnly = IsValueReadOnly } : new PreciousMetalsDetailsViewModel(true);

            // A new row joins the total like one added by hand.
            if (thingView.Show(thing) && !Things.Contains(thing))
            {
                AddThing(thing);
                // Recomputed after the add because the new row's value was set before its handler
                // was hooked.
                TotalPurchaseValue = Things.Sum(x => x.AlienationValue.HasValue ? x.Quantity * x.AlienationValue.Value : 0);
            }
        }
        #endregion

        #region ImportDataCommand
        public DelegateCommand ImportDataCommand { get; set; }

        private void OnImportData()
        {
            try
            {
                // Starts in the exports folder and lists only .xml files.
                var dlg = new Microsoft.Win32.OpenFileDialog
                {
                    InitialDirectory = Folders.ExportsPath,
                    DefaultExt = ".xml",
                    Filter = "Exporty dokumentów wydania(.xml)|*.xml"
                };

                if (dlg.ShowDialog() == true)
                {
                    XDocument doc = XDocument.Load(dlg.FileName);

                    // fromFile also fills FromPoint and ExternalNo from the file.
                    LoadThings(() => Ellenia.Pawnshop.Gui.Helpers.StoreReceiptSerializer.DeserializeXML(doc), true);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a file for another store kind thrown by LoadThings, ends
                // as an error box and leaves the rows as they were.
                MessageBox.ShowError("Błąd importu pliku", ex);
            }
        }
        #endregion

        private void BarcodeReader_DataReceived(object sender, DataReceivedArgs e)
        {
            // Scans are ignored while the rows are locked by a chosen receipt.
            if (!EnableDataModification)
                return;

            var thing = GetNewThing();

            // A known barcode fills the new row from the stored thing; an unknown one only sets
            // the barcode, leaving the rest to the user.
            var tagThing = _storeService.GetThingByBarcode(e.Data);

            if (tagThing != null)
            {
                thing.Description = tagThing.Description;
                thing.Parameters = tagThing.Parameters;
                thing.Category = tagThing.Category;
                thing.Barcode = tagThing.Barcode;
                thing.Unit = tagThing.Unit;
                thing.AlienationValue = tagThing.AlienationValue;
                thing.Price = tagThing.Price;
            }
            else
            {
                thing.Barcode = e.Data;
            }

            AddThing(thing);
        }

        private void SetSchema()
        {
            // Without a schema, prefix and number are cleared instead of being fetched.
            if (SelectedSchema != null)
            {
                NumberPrefix = SelectedSchema.NumberPrefix;
                // Depends on both Date and the schema, so it is called from both setters.
                ContractNo = _eventsService.GetNextInternalNumber(
                    Date, SelectedSchema.NumberType, NumberPrefix, Global.IdCompany).ToShortString();

                // Things is null while OnInitialize sets Date and the schema, before the
                // collection exists.
                if (Things != null)
                {
                    // Rows of another type take the schema's type and that type's VAT rate; every
                    // row's percent is set to the profit rate, or 0 without one.
                    foreach (var thing in Things)
                    {
                        if (thing.Type != SelectedSchema.ThingType)
                        {
                            thing.Type = SelectedSchema.ThingType;
                            thing.VatRate = Global.Settings.VatRateFor(thing.Type);
                        }

                        if (thing.Precent != (SelectedSchema.ProfitRate ?? 0))
                        {
                            thing.Precent = SelectedSchema.ProfitRate ?? 0;
                        }
                    }
                }
            }
            else
            {
                NumberPrefix = string.Empty;
                ContractNo = string.Empty;
            }
        }

        /// <summary>
        /// Shows a wait cursor while the loader runs and replaces Things with the loaded items, or
        /// restores StartingThings when the loader returns null.
        /// </summary>
        private void LoadThings(Func<StoreReceipt> loadReceipt, bool fromFile = false)
        {
            using (new OverrideCursor(System.Windows.Input.Cursors.Wait))
            {
                var model = loadReceipt();
                if (model != null)
                {
                    // A receipt or file from another store kind is refused with an exception
                    // before any rows change.
                    if (IdStore != model.IdStore)
                    {
                        throw new Exception("Plik wydania towaru dotyczy innego rodzaju magazynu");
                    }
                    if (fromFile)
                    {
                        FromPoint = model.FromPoint;
                        ExternalNo = model.ReceiptNo?.ToString();
                    }
                    // Builds fresh row models with new Thing objects rather than reusing the
                    // receipt's things.
                    Things = new ObservableCollection<ThingViewModel>(

                        model.Items.Select(item =>
                        {
                            var result = new ThingViewModel(new Ellenia.Pawnshop.Services.Model.Contracts.Thing
                            {
                                Description = item.Thing.Description,
                                Category = item.Thing.Category,
                                Unit = item.Thing.Unit,
                                Quantity = item.Quantity,
                                AlienationValue = item.Thing.AlienationValue,
                                NetValue = item.Thing.AlienationValue == null || item.Thing.Type != 1
                                    ? null
                                    : (decimal?)Math.Round(item.Thing.AlienationValue.Value
                                        / (1M + 0.01M * Math.Max(0, item.Thing.VatRate)), 2, MidpointRounding.AwayFromZero),
                                IdPicture = item.Thing.IdPicture,
                                MoreDescription = item.Thing.MoreDescription,
                                Identifier = item.Thing.Identifier,
                                Price = item.Thing.Price,
                                Type = item.Thing.Type,
                                IdStore = item.Thing.IdStore,
                                Trial = item.Thing.Trial,
                                Barcode = item.Thing.Barcode,
                                IdOriginThing = item.Thing.IdOriginThing,
                                VatRate = item.Thing.VatRate,
                                Parameters = item.Thing.Parameters,
                                IdMark = item.Thing.IdMark
                            }, false);

                            // Hooks the same total recalculation that AddThing attaches, so later
                            // edits of loaded rows update TotalPurchaseValue.
                            result.AlienationValueChanged += (a, b) => TotalPurchaseValue = Things.Sum(x => x.AlienationValue.HasValue ? x.Quantity * x.AlienationValue.Value : 0);

                            return result;
                        }));
                }
                else
                {
                    // Brings back the initial collection when the receipt is cleared or nothing
                    // was loaded.
                    Things = StartingThings;
                }
            }
        }
    }
}
