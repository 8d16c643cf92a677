/*
 * Runs a two-page wizard dialog that records goods received into a store: page 0 collects the
 * number, date, operation scheme and list of things, and page 1 collects other data. Choosing a
 * scheme or date regenerates the document number and pushes the scheme's thing type and profit
 * rate into every thing. Choosing a store receipt replaces the thing list with the receipt's
 * items, and clearing it restores the manually entered list. Saving builds an Internal document
 * from the things, optionally generates printouts from the checked templates, and passes all of it
 * to the events service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ellenia.Core.Gui.Barcode;
using Ellenia.Core.Gui.Helpers;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Model.Common;
using Ellenia.Core.Gui.Printout;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Gui.Model.Contracts;
using Ellenia.Pawnshop.Gui.Reports;
using Ellenia.Pawnshop.Gui.View.Store;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Gui.Model.Store
{
	public class StoreAddThingViewModel : WizardDialogModel
	{
		#region Private Fields

		private IEventsService _eventsService;
		private IStoreService _storeService;
		private IConfigurationService _configurationService;
		private IBarcodeReader _barcodeReader;
		private int? _selectedReceiptId;

		#endregion

		#region Ctors

		/// <summary>
		/// Gets its services from the service locator; the 2 passed to the base matches the two
		/// pages (0 and 1) handled in OnValidate.
		/// </summary>
		public StoreAddThingViewModel(int idStore)
			: base(new StoreAddThingView(), 2)
		{
			IdStore = idStore;
			_configurationService = ServiceLocator.GetService<IConfigurationService>();
			_storeService = ServiceLocator.GetService<IStoreService>();
			_eventsService = ServiceLocator.GetService<IEventsService>();

			OtherData = new OtherDataViewModel();

			AddThingCommand = new DelegateCommand(OnAddThing);
			DeleteThingCommand = new DelegateCommand(OnDeleteThing);
			EditThingCommand = new DelegateCommand(OnEditThing);

			// Number and date editing is disabled when the current principal lacks role "610".
			DisableNumberAndDate = !PrincipalHelper.Principal.IsInRole("610");

		}

		#endregion

		#region StoreAddThingViewModel members

		#region Overriden

		/// <summary>
		/// Order matters: setting Date runs SetSchema while no schema is selected yet, so the
		/// number is blanked; selecting the schema then generates the real number. OnAddThing reads
		/// SelectedSchema, so it must run after the schema is chosen.
		/// </summary>
		protected override void OnInitialize()
		{
			Date = DateTime.Today;
			IList<InternalsScheme> schemes = _configurationService.GetInternalsSchemes(Global.IdCompany);
			// The main store gets incoming schemes whose ThingType is not 3; any other store gets
			// only incoming schemes with ThingType 3.
			Schemes = IdStore == (int)Pawnshop.Store.MainStore
				? schemes.Where(x => x.IsIn && x.ThingType != 3).ToList()
				: schemes.Where(x => x.IsIn && x.ThingType == 3).ToList();
			// Prefers the scheme flagged as default and otherwise falls back to the first one,
			// which stays null when the list is empty.
			SelectedSchema = Schemes.FirstOrDefault(x => x.IsDefault);
			if (SelectedSchema == null)
			{
				SelectedSchema = Schemes.FirstOrDefault();
			}
			// StartingThings keeps this manually built list so LoadThings can restore it when the
			// receipt selection is cleared.
			StartingThings = Things = new ObservableCollection<ThingViewModel>();
			OnAddThing();

			if (Global.Settings.BarCodeForThings)
			{
				// The handler is attached only when a reader was obtained for the configured port,
				// and OnClosed detaches it.
				_barcodeReader = BarcodeReader.Get(Global.Settings.BarCodeCOMName);
				BarcodeReaderStatus = _barcodeReader != null;
				if (BarcodeReaderStatus.Value)
				{
					_barcodeReader.DataReceived += BarcodeReader_DataReceived;
				}
			}

			var r = new StoreReceiptsToUseView();
			// A default-constructed entry is placed ahead of the receipts from the service, so the
			// list offers a choice with no receipt.
			StoreReceipts = new StoreReceiptsToUseView[] { r }.Concat(_storeService.GetStoreReceiptsToUse(Global.IdCompany, IdStore)).ToList();
			base.OnInitialize();
		}

		protected override bool OnCanceling()
		{
			return MessageBox.ShowQuestion("Czy na pewno chcesz zrezygnować z rejestracji przyjęcia towaru?", View) && base.OnCanceling();
		}

		protected override void OnClosed()
		{
			if (_barcodeReader != null)
			{
				_barcodeReader.DataReceived -= BarcodeReader_DataReceived;
			}
			base.OnClosed();
		}

		/// <summary>
		/// The code continues only when a Validate call returns true, which is when its error
		/// condition is false. Errors recorded here are then judged by base.OnValidate.
		/// </summary>
		protected override bool OnValidate(int page)
		{

			if (page == 0)
			{
				if (Validate(() =>ContractNo, x => !Ellenia.Core.Services.Model.Number.IsValidNumber(x, SelectedSchema.NumberType), "Nieprawidłowy format numeru dokumentu magazynowego"))
				{
					// When the number is already taken, the user is asked about it; declining
					// records an error. In both cases ContractNo is replaced with the next free
					// number.
					if (_eventsService.Exist(new Number(ContractNo, NumberPrefix), Global.IdCompany))
					{
						if (!MessageBox.ShowQuestion("Dokument o podanym numerze już istnieje.\nCzy zmienić numer na kolejny?"))
						{
							Validate(() => ContractNo, x => true, "Dokument o podanym numerze już istnieje");
						}
						ContractNo = _eventsService.GetNextInternalNumber(Date, SelectedSchema.NumberType, NumberPrefix, Global.IdCompany).ToString();
					}

				}


				if (Validate(() => SelectedSchema, x => x == null, "Wybierz schemat operacji"))
				{ 
					// With a single point and a WZ subtype the source point symbol is required;
					// with several points and WZ a receipt must be chosen instead.
					Validate(() =>FromPoint, x => string.IsNullOrEmpty(x) && IsSinglePoint && SelectedSchema.SubType == (int)Pawnshop.OutSubType.WZ, "Symbol punktu jest obowiązkowy!");
					Validate(() =>SelectedReceiptId, x => !SelectedReceiptId.HasValue && !IsSinglePoint && SelectedSchema.SubType == (int)Pawnshop.OutSubType.WZ, "Wybierz dokument z listy przypisanych do punktu dokumentów!");
					// The checks run in sequence: a non-empty list, then descriptions, then
					// positive quantities. The value prompt appears only on page 0 and only for
					// values equal to 0; a null value does not equal 0 and so does not trigger it.
					if (Validate(() => Things, x => x.Count == 0, "Wprowadź dane towarów") && Validate(() => Things, x => x.Any(y => string.IsNullOrWhiteSpace(y.Description)), "Wprowadź dane opisu towaru") && Validate(() => Things, x => x.Any(y => (decimal)y.Quantity <= 0), "Wprowadź poprawną ilości towaru") && SelectedPage == 0)
						if (Things.Any(y => y.AlienationValue == default(decimal)) && !MessageBox.ShowQuestion("Nie określiłeś wartości towaru. Czy na pewno chcesz kontynuować?"))
							return false;
					// Re-raises the change so bindings pick up validation state on the collection.
					OnPropertyChanged(() => Things);
				}
			}

			if (page == 1)
			{
				Validate(() => OtherData, x => !x.RunValidation(), "Wprowadź inne dane");
			}

			return base.OnValidate(page);
		}

		/// <summary>
		/// Balance is the negated total for cash operations and 0 otherwise; for example a total of
		/// 150 gives -150.
		/// </summary>
		protected override bool OnSaving()
		{
			Internal internalData = new Internal()
			{
				ContractNo = new Number(ContractNo, NumberPrefix),
				ExternalNo = ExternalNo,
				Schema = SelectedSchema,
				Date = Date,
				Amount = TotalPurchaseValue,
				Balance = SelectedSchema.CashOperation ? -TotalPurchaseValue : 0,
				Description = OtherData.AdditionalInfo,
				StatusDate = Date,
				RegDescription = string.Format("Przyj. towaru - {0}", ExternalNo),
				IdStore = IdStore,
				DocType = SelectedSchema.SubType,
				IdReceipt = SelectedReceiptId,
				FromPoint = FromPoint
			};

			foreach (ThingViewModel thing in Things)
			{
				// Every thing is saved with status ExtraInStock, whatever status its view model
				// held.
				Thing t = internalData.NewThing(thing.Description, thing.MoreDescription, thing.Category, thing.Type, thing.Quantity, thing.Unit, null, thing.AlienationValue, thing.NetValue, thing.Thing.Barcode, (int)Thing.ThingStatus.ExtraInStock, thing.Thing.Auctions, thing.Thing.Picture, thing.Thing.Price, thing.IdMark, thing.IdStore, thing.Trial);
				internalData.Things.Add(t);
			}

			List<Document> documents = new List<Document>();
			List<Template> checkedTemplates = SelectedSchema.Templates.Where(x => x.IsChecked).ToList();
			// Printouts are rendered into documents before saving, so they are stored along with
			// the contract. storeReceipt is null when no listed receipt matches, and the company
			// id then passes on as null.
			if (checkedTemplates.Count > 0)
			{
				StoreReceiptsToUseView storeReceipt = StoreReceipts.FirstOrDefault(x => x.Id == SelectedReceiptId);
				ReportViewer.DoPrintout(viewer =>
				{
					viewer.AddPlainCodes(new InternalCodes(storeReceipt?.IdCompany).GetItemCodes(internalData))
						.AddTableCodes(new ThingCodes().GetTableCodes(internalData.Things))
						.Generate(checkedTemplates, documents);
				});
			}

			// Identity data is set just before the save; the balance in the main window is
			// refreshed afterwards.
			internalData.SetIdentityData();
			_eventsService.SaveContract(internalData, documents, OtherData.Schedule);
			MainWindowModel.Current.RefreshBalance();

			return base.OnSaving();
		}

		#endregion

		private int IdStore { get; set; }

		public OtherDataViewModel OtherData { get; set; }
		public bool? BarcodeReaderStatus { get; set; }
		/// <summary>
		/// Every assignment reloads the things, so picking a receipt discards the things currently
		/// shown, while clearing it brings back StartingThings.
		/// </summary>
		public int? SelectedReceiptId
		{
			get { return _selectedReceiptId; }
			set
			{
				SetProperty(ref _selectedReceiptId, value, () => SelectedReceiptId);
				LoadThings(_selectedReceiptId);
			}
		}


		public IList<StoreReceiptsToUseView> StoreReceipts { get; set; }

		public bool HasReceipts => StoreReceipts.Any();
		/// <summary>
		/// True when the pawnshop has exactly one point; it selects which WZ requirement OnValidate
		/// applies.
		/// </summary>
		public bool IsSinglePoint => Global.Pawnshop.TotalCount == 1;

		public bool DisableNumberAndDate { get; set; }

		#region SelectedItem properties

		private DateTime _date;

		/// <summary>
		/// Changing the date regenerates the document number through SetSchema and overwrites any
		/// number typed in.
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

		private string _numberPrefix;

		public string NumberPrefix
		{
			get { return _numberPrefix; }
			set
			{
				SetProperty(ref _numberPrefix, value, () => NumberPrefix);
			}
		}

		private string _contractNo;

		public string ContractNo
		{
			get { return _contractNo; }
			set
			{
				SetProperty(ref _contractNo, value, () => ContractNo);
			}
		}


		private string _externalNo;

		public string ExternalNo
		{
			get { return _externalNo; }
			set
			{
				SetProperty(ref _externalNo, value, () => ExternalNo);
			}
		}

		private string _fromPoint;

		public string FromPoint
		{
			get { return _fromPoint; }
			set
			{
				SetProperty(ref _fromPoint, value, () => FromPoint);
			}
		}

		private IList<InternalsScheme> _schemes;

		public IList<InternalsScheme> Schemes
		{
			get { return _schemes; }
			set
			{
				SetProperty(ref _schemes, value, () => Schemes);
			}
		}

		private InternalsScheme _selectedSchema;

		public InternalsScheme SelectedSchema
		{
			get { return _selectedSchema; }
			set
			{
				SetProperty(ref _selectedSchema, value, () => SelectedSchema);
				SetSchema();
			}
		}

		private decimal _totalPurchaseValue;

		/// <summary>
		/// Holds the sum of Quantity × AlienationValue over Things, with null values counted as 0:
		/// for example 2 × 50 plus 1 × null gives 100.
		/// </summary>
		public decimal TotalPurchaseValue
		{
			get { return _totalPurchaseValue; }
			set
			{
				SetProperty(ref _totalPurchaseValue, value, () => TotalPurchaseValue);
			}
		}

		#endregion


		#region Thing properties

		private ObservableCollection<ThingViewModel> StartingThings { get; set; }

		private ObservableCollection<ThingViewModel> _things;

		public ObservableCollection<ThingViewModel> Things
		{
			get { return _things; }
			set
			{
				SetProperty(ref _things, value, () => Things);
			}
		}

		public ThingViewModel SelectedThing { get; set; }

		#region AddThing Commands

		public DelegateCommand AddThingCommand { get; set; }
		private void OnAddThing()
		{
			AddThing(GetNewThing());
		}
		/// <summary>
		/// Applies the scheme's profit rate when it has one, then registers the thing through the
		/// view-model overload.
		/// </summary>
		private void AddThing(Thing thing)
		{
			ThingViewModel model = new ThingViewModel(thing);
			if (SelectedSchema.ProfitRate.HasValue)
			{
				model.Precent = SelectedSchema.ProfitRate.Value;
			}
			AddThing(model);
		}
		private void AddThing(ThingViewModel model)
		{
			// The total is recomputed only when a thing's alienation value changes; adding a thing
			// alone does not change it.
			model.AlienationValueChanged += (a, b) =>
			{
				TotalPurchaseValue = Things.Sum(x =>
				{
					if (!x.AlienationValue.HasValue) return 0;
					return x.Quantity * x.AlienationValue.Value;
				});
			};
			Things.Add(model);
		}

		/// <summary>
		/// The new thing copies the current number and prefix into a stub contract, together with
		/// the store and the scheme's thing type.
		/// </summary>
		private Thing GetNewThing()
		{
			Thing thing = new Thing()
			{
				IdStore = IdStore,
				Status = (int)Thing.ThingStatus.ExtraInStock,
				Type = SelectedSchema.ThingType,
				Contract = new Internal() { ContractNo = new Number(ContractNo, NumberPrefix) }
			};
			return thing;
		}
		#endregion

		#region DeleteThing Commands

		public DelegateCommand DeleteThingCommand { get; set; }
		private void OnDeleteThing()
		{
			ThingViewModel tvm = DeleteThingCommand.Parameter as ThingViewModel;
			if (tvm != null)
			{
				Things.Remove(tvm);
				// Recomputes the total after removal with the same null-as-zero rule.
				TotalPurchaseValue = Things.Sum(x =>
				{
					if (!x.AlienationValue.HasValue) return 0;
					return x.Quantity * x.AlienationValue.Value;
				});
			}

		}
		#endregion

		#region EditThing Commands

		public DelegateCommand EditThingCommand { get; set; }
		/// <summary>
		/// A null parameter means a brand-new thing built like one from AddThingCommand; otherwise
		/// the displayed fields are copied back onto the underlying Thing before the dialog opens.
		/// </summary>
		private void OnEditThing()
		{
			ThingViewModel tvm = EditThingCommand.Parameter as ThingViewModel;
			if (tvm == null)
			{
				tvm = new ThingViewModel(GetNewThing());
				if (SelectedSchema.ProfitRate.HasValue)
				{
					tvm.Precent = SelectedSchema.ProfitRate.Value;
				}
			}
			else
			{
				tvm.Thing.Description = tvm.Description;
				tvm.Thing.Category = tvm.Category;
				tvm.Thing.Unit = tvm.Unit;
				tvm.Thing.AlienationValue = tvm.AlienationValue;
				tvm.Thing.Quantity = tvm.Quantity;
			}

			// The main store uses the store thing dialog, and other stores use the precious metals
			// dialog.
			var show = IdStore == (int)Pawnshop.Store.MainStore
				? new StoreThingDetailsModel(true).Show(tvm)
				: new PreciousMetalsDetailsViewModel(true).Show(tvm);

			// Added only when the dialog returned true and the thing is not already listed, so
			// edits to existing items are never added twice.
			if (show && !Things.Contains(tvm))
			{ 
				Things.Add(tvm);
			}
		}
		#endregion

		#endregion

		/// <summary>
		/// When the barcode is known, the description, category and barcode are copied from the
		/// stored thing; otherwise only the scanned barcode is kept. Either way the thing goes
		/// through AddThing, so the profit rate and the total handler are applied.
		/// </summary>
		private void BarcodeReader_DataReceived(object sender, DataReceivedArgs e)
		{
			Thing thing = new Thing();
			Thing t = _storeService.GetThingByBarcode(e.Data, false);
			if (t != null)
			{
				thing.Description = t.Description;
				thing.Category = t.Category;
				thing.Barcode = t.Barcode;
			}
			else
			{
				thing.Barcode = e.Data;
			}
			AddThing(thing);
		}

		/// <summary>
		/// Runs from both the Date and SelectedSchema setters. Things is still null during the
		/// first call from OnInitialize, so the loop is skipped. A missing ProfitRate resets each
		/// thing's percent to 0.
		/// </summary>
		private void SetSchema()
		{
			if (SelectedSchema != null)
			{
				NumberPrefix = SelectedSchema.NumberPrefix;
				ContractNo = _eventsService.GetNextInternalNumber(Date, SelectedSchema.NumberType, NumberPrefix, Global.IdCompany).ToString();
				if (Things != null)
				{
					foreach (ThingViewModel model in Things)
					{
						if (model.Type != SelectedSchema.ThingType)
						{
							model.Type = SelectedSchema.ThingType;
						}
						if (model.Precent != (SelectedSchema.ProfitRate ?? 0))
						{
							model.Precent = SelectedSchema.ProfitRate ?? 0;
						}
					}
				}
			}
			else
			{
				// With no scheme there is no number type to draw from, so the prefix and number
				// are cleared.
				NumberPrefix = string.Empty;
				ContractNo = string.Empty;
			}
		}

		/// <summary>
		/// An id that is null or not positive (as for the blank entry, unless it carries an id)
		/// restores StartingThings.
		/// </summary>
		private void LoadThings(int? idReceipt)
		{
			using (new OverrideCursor())
			{
				if (idReceipt.HasValue && idReceipt > 0)
				{
					var receipt = _storeService.GetStoreReceipt(idReceipt.Value);
					// Builds a fresh collection from the receipt's items, taking Quantity from the
					// receipt item and the other fields from the item's thing. Each view model
					// gets the same total-recomputing handler as in AddThing.
					Things = new ObservableCollection<ThingViewModel>(receipt.Items.Select(item =>
					{
						var viewModel = new ThingViewModel(new Thing
						{
							Description = item.Thing.Description,
							Category = item.Thing.Category,
							Unit = item.Thing.Unit,
							Quantity = item.Quantity,
							AlienationValue = item.Thing.AlienationValue,
							IdPicture = item.Thing.IdPicture,
							MoreDescription = item.Thing.MoreDescription,
							Price = item.Thing.Price,
							Type = item.Thing.Type,
							IdStore = item.Thing.IdStore,
							Trial = item.Thing.Trial
						});
						viewModel.AlienationValueChanged += (a, b) =>
						{
							TotalPurchaseValue = Things.Sum(x =>
							{
								if (!x.AlienationValue.HasValue) return 0;
								return x.Quantity * x.AlienationValue.Value;
							});
						};
						return viewModel;
					}));
				}
				else
				{
					Things = StartingThings;
				}
			};
		}


		#endregion

	}
}
