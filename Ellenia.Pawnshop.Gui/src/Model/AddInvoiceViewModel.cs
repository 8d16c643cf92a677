/*
 * Runs a four-page sale wizard that turns a list of things into an invoice or a receipt and saves
 * it through the store service. The constructor prepares the collections and commands, and may
 * subscribe to a barcode reader. One Show overload seeds the list with a single store thing; the
 * other seeds it with a purchase's things priced at the amount due. OnInitialize and SetScheme
 * pick the scheme, payment form and document number, and OnValidate checks each page. OnSaving
 * builds one sale per listed thing, prints a fiscal receipt when required, makes the checked
 * printouts and then saves. Every add, removal or price change of a thing refreshes the three
 * totals.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ellenia.Core.Gui.Barcode;
using Ellenia.Core.Gui.FiscalPrinter;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Gui.Model.Common;
using Ellenia.Pawnshop.Gui.Model.Contracts;
using Ellenia.Pawnshop.Gui.Model.Store;
using Ellenia.Pawnshop.Gui.View.Store;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Store;
using MessageBox = Ellenia.Core.Gui.Model.Base.MessageBox;

namespace Ellenia.Pawnshop.Gui.Model
{
	/// <summary>
	/// What a sale dialog sells: goods of the store (1), precious metals (2), or the things of a
	/// purchase contract bought back by its seller (3).
	/// </summary>
	public enum InvoiceType
	{
		Store = 1,
		PreciousMetals = 2,
		Redemption = 3,
		/// <summary>The goods store, as the purchases register opens the store issue dialog on it.</summary>
		RemovalThing = Store
	}

	/// <summary>
	/// Sale of things with an invoice or a receipt (and the fiscal receipt for a receipt): page 0
	/// the scheme, number, date and things with their sale values, page 1 the customer, page 2 the
	/// payment and other data, page 3 the customer's signature. Saved through
	/// IStoreService.SaveInvoice.
	/// </summary>
	public class AddInvoiceViewModel : EventWizardDialogModel<SaleScheme>
	{
		private readonly IStoreService _storeService;
		/// <summary>
		/// Holds an InvoiceType value as an int; it decides redemption mode, the source store and
		/// the default scheme.
		/// </summary>
		private readonly int _type;
		private readonly IBarcodeReader _barcodeReader;
		/// <summary>
		/// Set only by the redemption overload of Show.
		/// </summary>
		private Purchase _purchase;
		private DateTime _date;
		private string _numberPrefix;
		private string _invoiceNo;
		private PaymentForm _paymentForm;
		private int _delivery;
		private ThingViewModel _selectedThing;

		/// <param name="type">An InvoiceType: 1 goods, 2 precious metals, 3 redemption.</param>
		public AddInvoiceViewModel(int type)
			: base(new AddInvoiceView(), 4)
		{
			_storeService = ServiceLocator.GetService<IStoreService>();
			_type = type;

			CustomerData = new CustomerDataViewModel(true, true, false, false);
			Things = new ObservableCollection<ThingViewModel>();
			// GTU marks are checked from the categories of the things added; OT marks are set by
			// the scheme in SetScheme.
			GTU = new CheckableItemViewModel(ThingCategory.GTUItems, null);
			OT = new CheckableItemViewModel(Invoice.OTItems, null);

			// In redemption the list is fixed to the purchase's things, so adding and deleting are
			// disabled; editing stays allowed.
			AddThingCommand = new DelegateCommand(OnAddThing, () => !IsRedemption);
			DeleteThingCommand = new DelegateCommand(OnDeleteThing, () => !IsRedemption && SelectedThing != null);
			EditThingCommand = new DelegateCommand(OnEditThing, () => SelectedThing != null);

			// A scanned barcode adds the thing it marks to the sale.
			if (!IsRedemption && Global.Settings.BarCodeForThings)
			{
				// The reader may come back null; the handler is attached only to a real reader and
				// detached again in OnClosed.
				_barcodeReader = BarcodeReader.Get(Global.Settings.BarCodeCOMName);
				if (_barcodeReader != null)
					_barcodeReader.DataReceived += BarcodeReader_DataReceived;
			}
		}

		#region Show

		/// <summary>A sale starting with the thing of the store's selected row.</summary>
		public bool Show(int idThing)
		{
			// The thing is added before the dialog opens, so the list and the totals are filled on
			// the first page.
			AddThing(_storeService.GetThing(idThing, true));
			return base.Show();
		}

		/// <summary>The redemption of a purchase: its things go back to the seller at the price due.</summary>
		public bool Show(Purchase purchase)
		{
			_purchase = purchase;
			var history = _eventsService.GetPurchaseHistory(purchase.Id, DateTime.Today);
			var things = purchase.Things.ToList();
			// Example: amount due 100.00 over takeover values 10, 20 and 30 (basis 60) gives lines
			// of 16.67 and 33.33, and the last line takes 100 - 16.67 - 33.33 = 50.00; with basis
			// 0 the lines are 33.33, 33.33 and 33.34.
			var total = history.AmountToPay;
			var basis = things.Sum(x => x.AlienationTotalValue ?? 0);
			var left = total;
			// The amount due is spread over the things by their takeover values; the last one takes
			// what rounding left, so the lines add up to the amount due.
			for (var i = 0; i < things.Count; i++)
			{
				var thing = things[i];
				var item = AddThing(thing);
				// A sale quantity of 0 counts as 1 so that the unit price division below cannot
				// divide by zero.
				var quantity = item.SaleQuantity == 0 ? 1 : item.SaleQuantity;
				decimal line = i == things.Count - 1
					? left
					: basis == 0 ? Math.Round(total / things.Count, 2, MidpointRounding.AwayFromZero)
					: Math.Round(total * (thing.AlienationTotalValue ?? 0) / basis, 2, MidpointRounding.AwayFromZero);
				left -= line;
				// The unit price is rounded again, so quantity times price can differ from the
				// line by a cent: a line of 50.01 over 2 units gives 25.01.
				item.SaleValue = Math.Round(line / quantity, 2, MidpointRounding.AwayFromZero);
			}

			// The purchase's seller is preset as the customer, since the goods go back to them.
			if (purchase.Customer != null)
				CustomerData.SetCustomer(purchase.Customer.Id);

			return base.Show();
		}

		#endregion

		protected override void OnInitialize()
		{
			// The Date setter calls SetNumber; while no scheme is selected, that leaves the number
			// empty.
			Date = DateTime.Today;

			// Only invoice and receipt schemes are offered, and only the repurchase ones in
			// redemption mode or the non-repurchase ones otherwise.
			var schemes = _configurationService.GetSaleSchemes(Global.IdCompany)
				.Where(x => x.DocType == SaleScheme.INVOICE || x.DocType == SaleScheme.RECEIPT)
				.Where(x => x.Repurchase == IsRedemption)
				.ToList();
			Schemes = schemes;
			// For precious metals the metals default is tried first, then the general default,
			// then the first scheme; with no schemes the selection is null and page 0 fails
			// validation.
			SelectedSchema = (_type == (int)InvoiceType.PreciousMetals ? schemes.FirstOrDefault(x => x.IsDefaultForPreciousMetals) : null)
				?? schemes.FirstOrDefault(x => x.IsDefault)
				?? schemes.FirstOrDefault();

			base.OnInitialize();
		}

		protected override void OnClosed()
		{
			// Detaching stops scans from reaching a closed dialog.
			if (_barcodeReader != null)
				_barcodeReader.DataReceived -= BarcodeReader_DataReceived;
			base.OnClosed();
		}

		#region Properties

		public bool IsRedemption => _type == (int)InvoiceType.Redemption;

		/// <summary>The store the things come from: precious metals (2) or goods (1).</summary>
		public int IdStore => _type == (int)InvoiceType.PreciousMetals ? 2 : 1;

		/// <summary>
		/// False while no scheme is selected.
		/// </summary>
		public bool IsReceipt => SelectedSchema?.DocType == SaleScheme.RECEIPT;

		public CustomerDataViewModel CustomerData { get; set; }

		public CheckableItemViewModel GTU { get; set; }

		public CheckableItemViewModel OT { get; set; }

		public DateTime Date
		{
			get { return _date; }
			set
			{
				SetProperty(ref _date, value, () => Date);
				// The next number depends on the date, so changing the date renumbers the
				// document.
				SetNumber();
			}
		}

		public string NumberPrefix
		{
			get { return _numberPrefix; }
			set { SetProperty(ref _numberPrefix, value, () => NumberPrefix); }
		}

		public string InvoiceNo
		{
			get { return _invoiceNo; }
			set { SetProperty(ref _invoiceNo, value, () => InvoiceNo); }
		}

		public IList<PaymentForm> PaymentForms => Global.PaymentForms;

		public PaymentForm PaymentForm
		{
			get { return _paymentForm; }
			set
			{
				SetProperty(ref _paymentForm, value, () => PaymentForm);
				// A chosen payment form brings its own delivery kind, which the user can still
				// change afterwards.
				if (value != null)
					Delivery = value.Delivery;
			}
		}

		public IDictionary<int, string> DeliveryKinds => Global.DeliveryKinds;

		public int Delivery
		{
			get { return _delivery; }
			set { SetProperty(ref _delivery, value, () => Delivery); }
		}

		public ObservableCollection<ThingViewModel> Things { get; private set; }

		public ThingViewModel SelectedThing
		{
			get { return _selectedThing; }
			set
			{
				SetProperty(ref _selectedThing, value, () => SelectedThing);
				// Whether the delete and edit commands can run depends on the selection, so the UI
				// is told to re-query them.
				DeleteThingCommand.RaiseCanExecuteCommand();
				EditThingCommand.RaiseCanExecuteCommand();
			}
		}

		public decimal TotalSale => Things.Sum(x => x.SaleTotalValue);

		/// <summary>
		/// Each line is rounded before summing: 3 × 10.005 = 30.015 becomes 30.02.
		/// </summary>
		public decimal TotalPurchase => Things.Sum(x => Math.Round(x.SaleQuantity * x.AlienationValue.GetValueOrDefault(), 2, MidpointRounding.AwayFromZero));

		public decimal TotalProfit => Things.Sum(x => x.Profit);

		#endregion

		#region Things

		public DelegateCommand AddThingCommand { get; private set; }

		private void OnAddThing()
		{
			var picker = new StoreListViewModel();
			// The picker gets the ids already listed and the source store; nothing is added unless
			// it is confirmed.
			if (!picker.Show(Things.Select(x => x.Id).ToArray(), true, IdStore))
				return;

			foreach (var id in picker.ThingIds)
				AddThing(_storeService.GetThing(id, true));
		}

		public DelegateCommand DeleteThingCommand { get; private set; }

		private void OnDeleteThing()
		{
			Things.Remove(SelectedThing);
			RefreshTotals();
		}

		public DelegateCommand EditThingCommand { get; private set; }

		private void OnEditThing()
		{
			// Things of store 2 open the precious metals editor; all others open the general thing
			// editor.
			if (SelectedThing.IdStore == 2)
				new PreciousMetalsDetailsViewModel(true).Show(SelectedThing);
			else
				new ThingDetailsModel(true).Show(SelectedThing);
		}

		private void BarcodeReader_DataReceived(object sender, DataReceivedArgs e)
		{
			// Blank reads, and scans arriving while the things page is not shown, are ignored.
			if (string.IsNullOrWhiteSpace(e.Data) || SelectedPage != 0)
				return;

			// Dispatcher.Invoke runs the lookup on the UI thread, where the bound Things
			// collection may be changed.
			View.Dispatcher.Invoke(new Action(() =>
			{
				// The ids already on the list are passed along with the scanned code.
				var thing = _storeService.GetThingByBarcode(e.Data, true, Things.Select(x => x.Id).ToArray());
				if (thing == null)
				{
					MessageBox.ShowMessage(Properties.Resources.STORE_INVENTORY_CANNOT_FIND_THING, true);
					return;
				}
				AddThing(thing);
			}));
		}

		private ThingViewModel AddThing(Thing thing)
		{
			var item = new ThingViewModel(thing, false)
			{
				// The price set in the store is what the thing sells at.
				SaleValue = thing.Price.GetValueOrDefault()
			};
			// Editing a line's sale value refreshes the totals through this handler.
			item.SaleValueChanged += (s, e) => RefreshTotals();
			Things.Add(item);
			GTU.SetCheck(item.CategoryItem?.ThingCategory?.GTU, true);
			RefreshTotals();
			return item;
		}

		private void RefreshTotals()
		{
			OnPropertyChanged(() => TotalSale);
			OnPropertyChanged(() => TotalPurchase);
			OnPropertyChanged(() => TotalProfit);
		}

		#endregion

		protected override void SetScheme()
		{
			base.SetScheme();

			if (SelectedSchema != null)
			{
				// The scheme's payment form is used, or the first global one when the scheme's
				// form is not found.
				PaymentForm = Global.PaymentForms.FirstOrDefault(x => x.Id == SelectedSchema.IdPaymentForm) ?? Global.PaymentForms.FirstOrDefault();
				// The margin scheme marks its sales as used goods (MR_UZ).
				OT.SetCheck("MR_UZ", SelectedSchema.VatMargin == SaleScheme.VAT_FROM_MARGIN);
			}
			OnPropertyChanged(() => IsReceipt);
			SetNumber();
		}

		private void SetNumber()
		{
			if (SelectedSchema == null)
			{
				NumberPrefix = "";
				InvoiceNo = "";
				return;
			}
			NumberPrefix = SelectedSchema.NumberPrefix;
			// The next number is asked for the date, the scheme's number type and prefix, and the
			// company.
			InvoiceNo = _storeService.GetNextInvoiceNo(Date, SelectedSchema.NumberType, NumberPrefix, Global.IdCompany).ToShortString();
		}

		protected override bool OnValidate(int page)
		{
			if (page == 0)
			{
				Validate(() => SelectedSchema, x => x == null, "Wybierz schemat sprzedaży");
				if (SelectedSchema != null && Validate(() => InvoiceNo, x => !Number.IsValidNumber(x, SelectedSchema.NumberType, SelectedSchema.NumberMinLength), "Brak lub nieprawidłowy format numeru dokumentu sprzedaży"))
					Validate(() => InvoiceNo, x => _storeService.ExistInvoice(new Number(x, NumberPrefix), IsReceipt, Global.IdCompany), "Dokument sprzedaży o podanym numerze już istnieje");
				Validate(() => Things, x => x.Count == 0, "Wybierz towary do sprzedaży");
				// A quantity must be above 0 and at most the current stock, or the full quantity
				// when the current stock is null; with 2 in stock, selling 3 fails.
				Validate(() => Things, x => x.Any(y => y.SaleQuantity <= 0 || y.SaleQuantity > (y.CurrentQuantity ?? y.Quantity)), "Nieprawidłowa ilość sprzedawanego towaru");
				Validate(() => Things, x => x.Any(y => y.SaleValue < 0), "Nieprawidłowa cena sprzedaży towaru");
			}

			// A receipt may go without the customer's data; an invoice needs them.
			if (page == 1 && !IsReceipt)
				Validate(() => CustomerData, x => !x.RunValidation(), "Wybierz lub wprowadź dane klienta");

			if (page == 2)
			{
				Validate(() => PaymentForm, x => x == null, "Wybierz formę płatności");
				Validate(() => OtherData, x => !x.RunValidation(), "Wprowadź inne dane");
			}

			return base.OnValidate(page);
		}

		protected override bool OnCanceling()
		{
			// The user must confirm leaving before the base cancel runs.
			return MessageBox.ShowQuestion("Czy na pewno chcesz zrezygnować z rejestracji sprzedaży?") && base.OnCanceling();
		}

		protected override bool OnSaving()
		{
			var invoice = new Invoice
			{
				InvoiceNo = new Number(InvoiceNo, NumberPrefix),
				Date = Date,
				Type = SelectedSchema.VatMargin,
				DocType = SelectedSchema.DocType,
				Customer = CustomerData.Customer,
				Description = OtherData.AdditionalInfo,
				PaymentForm = PaymentForm.Type,
				PaymentFormId = PaymentForm.Id,
				PaymentDate = Date.AddDays(PaymentForm.Days),
				Settled = PaymentForm.Settle,
				Delivery = Delivery,
				Redemption = IsRedemption,
				GTU = GTU.IdDisplay,
				OT = OT.IdDisplay
			};
			invoice.SetIdentityData();

			foreach (var item in Things)
			{
				var thing = item.Thing;
				var sale = invoice.NewSale();
				sale.IdContract = thing.Contract?.Id;
				sale.Schema = SelectedSchema;
				sale.Thing = thing;
				sale.Date = Date;
				sale.Amount = item.SaleValue;
				sale.Quantity = item.SaleQuantity;
				sale.VatRate = thing.VatRate;
				// A sale at a loss records a profit of 0; CalculateVat floors the raw profit the
				// same way.
				sale.Profit = Math.Max(0m, item.Profit);
				sale.Vat = CalculateVat(sale.GrossValue, item.Profit, thing.VatRate);
				// A balance is recorded only when the payment form asks for one; otherwise it is
				// 0.
				sale.Balance = PaymentForm.SetBalance ? sale.GrossValue : 0;
				sale.ContractNo = thing.Contract?.ContractNo;
				sale.RegDescription = (IsRedemption ? "Odkup towaru - " : "Sprzedaż towaru - ") + CustomerData.CustomerName;
				sale.SetIdentityData(OtherData.UserSymbol);
				// A thing sold whole leaves the store; the price it went at stays on it.
				thing.Price = item.SaleValue;
				if (item.Sold)
					thing.Status = ThingStatus.Sold;
				invoice.Sales.Add(sale);
			}
			// Totals are summed from the sales after all of them are built, so they match their
			// gross and VAT values.
			invoice.Total = invoice.Sales.Sum(x => x.GrossValue);
			invoice.TotalVat = invoice.Sales.Sum(x => x.Vat);

			// The fiscal receipt is printed before anything is saved; a print failure returns
			// false and stops the save.
			if (IsReceipt && Global.Settings.FiscalPrinter && !PrintFiscalReceipt(invoice))
				return false;

			var signature = GetCustomerSignature();
			if (CustomerData.Customer != null)
				CustomerData.Customer.Signature = signature;

			// The checked printouts of the scheme are made before saving and saved with the sale.
			var documents = new List<Document>();
			// Only the scheme templates the user checked are generated, and the generated
			// documents are saved together with the invoice.
			var checkedTemplates = SelectedSchema.Templates.Where(x => x.IsChecked).ToList();
			if (checkedTemplates.Count > 0)
			{
				ReportViewer.DoPrintout(viewer => viewer
					.AddPlainCodes(new InvoiceCodes(Global.Settings, Global.PaymentForms, signature).GetItemCodes(invoice))
					.AddTableCodes(new InvoiceItemCodes().GetTableCodes(invoice.Sales))
					.AddTableCodes(new InvoiceVatCodes().GetTableCodes(invoice.SalesVat(false)))
					.Generate(checkedTemplates, documents));
			}

			_storeService.SaveInvoice(invoice, documents, OtherData.Schedule, IsRedemption, false);
			// The main window balance is refreshed after saving, since the sale changes it.
			MainWindowModel.Current.RefreshBalance();

			return base.OnSaving();
		}

		/// <summary>
		/// VAT held in a gross value: none under reverse charge (VatMargin 2), of the margin under
		/// the margin scheme (VatMargin 0, none for a sale at a loss), else of the whole sale. 123.00
		/// at 23% holds 23.00; a negative rate counts as 0.
		/// </summary>
		private decimal CalculateVat(decimal gross, decimal profit, decimal vatRate)
		{
			if (SelectedSchema.VatMargin == SaleScheme.VAT_REVERTION)
				return 0;
			// Under the margin scheme a profit of 50.00 at 23% gives 50.00 - 50.00 / 1.23 =
			// 9.3496, rounded to 9.35.
			var value = SelectedSchema.VatMargin == SaleScheme.VAT_FROM_MARGIN ? Math.Max(0m, profit) : gross;
			return Math.Round(value - value / (1 + 0.01m * Math.Max(0, vatRate)), 2, MidpointRounding.AwayFromZero);
		}

		private bool PrintFiscalReceipt(Invoice invoice)
		{
			try
			{
				var items = invoice.Sales.Select(x => new ReceiptItem
				{
					Name = x.Thing.Description,
					Quantity = x.Quantity,
					Unit = Thing.Units.TryGetValue(x.Thing.Unit, out var unit) ? unit : "szt.",
					Price = x.Amount,
					VAT = x.VatRate
				}).ToList();

				// The using block disposes the printer even when printing throws.
				using (var printer = FiscalPrinterManager.GetPrinter(Global.Settings))
				{
					printer.Initialize();
					var receipt = new Receipt(items, invoice.IdCompany, invoice.UserSymbol,
						string.Format("sprzedaż: {0}", invoice.InvoiceNo), invoice.Customer?.Nip, (PaymentType)invoice.PaymentForm);
					var result = printer.Receipt(receipt);
					// The printer's receipt number and NIP flag are stored on the invoice before
					// it is saved.
					invoice.FiscalReceiptNo = result.ReceiptNo;
					invoice.FiscalNipPrinted = result.NipPrinted;
				}
				return true;
			}
			catch (Exception e)
			{
				// Any exception from building or printing the receipt is shown to the user and
				// turned into false.
				MessageBox.ShowError("Błąd podczas drukowania paragonu fiskalnego.", e);
				return false;
			}
		}
	}
}
