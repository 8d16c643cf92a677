/*
 * Drives a wizard that issues an invoice for an existing receipt. Show loads the stored invoice,
 * refuses it unless its first sale's scheme has DocType 1, applies the NIP warning setting, loads
 * the customer and turns each sale into a ThingViewModel while summing the sale, purchase and
 * profit totals. OnInitialize picks the source scheme and a matching target scheme and copies the
 * totals onto the invoice, and SetScheme fills the prefix and the next number. OnValidate checks
 * pages 0 to 2, and OnSaving writes the wizard values into the invoice, prints any checked
 * templates and saves the invoice with the printed documents.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Gui;
using Ellenia.Core.Gui.Model;
using Ellenia.Core.Gui.Model.Common;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Gui.Model.Common;
using Ellenia.Pawnshop.Gui.Model.Contracts;
using Ellenia.Pawnshop.Gui.View.Events;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Store;
using Ellenia.Core.Services.Model.Config;

namespace Ellenia.Pawnshop.Gui.Model.Events
{
	public class InvoiceToReceiptViewModel : EventWizardDialogModel<SaleScheme>
	{
		/// <summary>
		/// Taken from the service locator in the constructor and used for the next number, the
		/// duplicate check and saving.
		/// </summary>
		private readonly IStoreService _storeService;

		#region binded properties

		public CustomerDataViewModel CustomerData { get; set; }

		private Invoice _invoice;
		/// <summary>
		/// Invoice model
		/// </summary>
		public Invoice Invoice
		{
			get { return _invoice; }
			set { SetProperty(ref _invoice, value, () => Invoice); }
		}

		private DateTime _date;
		/// <summary>
		/// Invoice to receipt date
		/// </summary>
		public DateTime Date
		{
			get { return _date; }
			set { SetProperty(ref _date, value, () => Date); }
		}

		private String _numberPrefix;
		/// <summary>
		/// Invoice to receipt number prefix
		/// </summary>
		public String NumberPrefix
		{
			get { return _numberPrefix; }
			set { SetProperty(ref _numberPrefix, value, () => NumberPrefix); }
		}

		private String _invoiceNo;
		/// <summary>
		/// Invoice to receipt number
		/// </summary>
		public String InvoiceNo
		{
			get { return _invoiceNo; }
			set { SetProperty(ref _invoiceNo, value, () => InvoiceNo); }
		}

		private SaleScheme _invoiceSchema;
		/// <summary>
		/// Invoice to receipt schema
		/// </summary>
		public SaleScheme InvoiceSchema
		{
			get { return _invoiceSchema; }
			set { SetProperty(ref _invoiceSchema, value, () => InvoiceSchema); }
		}

		/// <summary>
		/// Invoice things
		/// </summary>
		public ObservableCollection<ThingViewModel> Things { get; set; }
		
		private decimal _invoiceSale;
		/// <summary>
		/// Total sale value of all things
		/// </summary>
		public decimal InvoiceSale
		{
			get { return _invoiceSale; }
			set { SetProperty(ref _invoiceSale, value, () => InvoiceSale); }
		}

		private decimal _invoicePurchase;
		/// <summary>
		/// Total purchase value of all things
		/// </summary>
		public decimal InvoicePurchase
		{
			get { return _invoicePurchase; }
			set { SetProperty(ref _invoicePurchase, value, () => InvoicePurchase); }
		}

		private decimal _invoiceProfit;
		/// <summary>
		/// Total profit of all things
		/// </summary>
		public decimal InvoiceProfit
		{
			get { return _invoiceProfit; }
			set { SetProperty(ref _invoiceProfit, value, () => InvoiceProfit); }
		}

		/// <summary>
		/// GTU items
		/// </summary>
		public CheckableItemViewModel GTU { get; set; }

		/// <summary>
		/// Other reasons for invoice issuance
		/// </summary>
		public CheckableItemViewModel OT { get; set; }
		#endregion

		public InvoiceToReceiptViewModel() : base(new InvoiceToReceiptView(), 4)
		{
			_storeService = ServiceLocator.GetService<IStoreService>();

			CustomerData = new CustomerDataViewModel(true, true, false, false);
			Things = new ObservableCollection<ThingViewModel>();
			// GTU items are checked per sale in AddInvoiceThing, and the OT item is set in
			// SetScheme.
			GTU = new CheckableItemViewModel(ThingCategory.GTUItems, null);
			OT = new CheckableItemViewModel(Invoice.OTItems, null);
		}

		public Boolean Show(Int32 idInvoice)
		{
			// The invoice is loaded before any check, so Invoice is set even when Show returns
			// false.
			Invoice = _eventsService.GetInvoice(idInvoice);

			// Requires at least one sale whose Schema is a SaleScheme: First throws on an empty
			// list, and the as cast yields null for any other type.
			if ((Invoice.Sales.First().Schema as SaleScheme).DocType != 1)
			{
				MessageBox.ShowMessage("Operacja niedostępna. Wybrany dokument nie jest paragonem.");
				return false;
			}

			// Disabled skips the NIP check. When the fiscal NIP was not printed, Blocade refuses
			// outright, Enabled lets the user decide, and any other setting continues.
			if (Global.Settings.InvoiceToReceiptNipWarning != InvoiceToReceiptNipWarning.Disabled)
            {
				if(!Invoice.FiscalNipPrinted)
				{
					if (Global.Settings.InvoiceToReceiptNipWarning == InvoiceToReceiptNipWarning.Blocade)
					{
						MessageBox.ShowMessage("Nie można wystawiać faktury do paragonu bez numeru NIP kontrahenta.", true);
						return false;
					}
					else if (Global.Settings.InvoiceToReceiptNipWarning == InvoiceToReceiptNipWarning.Enabled)
						if (!MessageBox.ShowQuestion("Nie powinno się wystawiać faktury do paragonu bez numeru NIP kontrahenta.\nCzy chcesz mimo to kontynuować?"))
							return false;
				}
			}

			// Without a customer id the customer data stays as constructed, and page 1 validation
			// then asks the user to fill it.
			if (Invoice.IdCustomer.HasValue)
				CustomerData.SetCustomer(Invoice.IdCustomer.Value);

			// The totals grow with +=, so they assume Things and the totals are empty when Show is
			// called; calling Show twice on one instance would add to them.
			foreach (var sale in Invoice.Sales)
				AddInvoiceThing(sale);

			return base.Show();
		}

		protected override void OnInitialize()
		{
			Date = DateTime.Today;

			var schemas = _configurationService.GetSaleSchemes(Global.IdCompany);
			
			// invoice schema is used event first sale schema
			InvoiceSchema = schemas.FirstOrDefault(x => x.Id == Invoice.Sales.First().IdSchema);

			// selected schema is the invoice schema simulation with same values of VatMargin
			var vatMargin = InvoiceSchema != null ? InvoiceSchema.VatMargin : 0;
			// Takes the first DocType 4 scheme with the same VatMargin. For example, a source
			// VatMargin of 0, or a missing source scheme, selects the first DocType 4 scheme with
			// VatMargin 0. If none matches, SelectedSchema is null and page 0 reports the number
			// as invalid.
			SelectedSchema = schemas.FirstOrDefault(x => x.DocType == 4 && x.VatMargin == vatMargin);

			// InvoiceSale holds the sum only after AddInvoiceThing has run for each sale in Show,
			// while VAT is summed directly from the sales.
			Invoice.Total = InvoiceSale;
			Invoice.TotalVat = Invoice.Sales.Sum(x => x.Vat);

			base.OnInitialize();
		}

		protected override Boolean OnCanceling()
		{
			// Because && short-circuits, base.OnCanceling runs only when the user confirms.
			return
				MessageBox.ShowQuestion("Czy na pewno chcesz zrezygnować z rejestracji faktury do paragonu?") &&
				base.OnCanceling();
		}

		protected override Boolean OnValidate(Int32 page)
		{
			var schema = InvoiceSchema?.DocType;

			// The duplicate lookup runs only when the format Validate call returns true. It pairs
			// InvoiceNo with NumberPrefix the same way OnSaving stores them.
			if (page == 0)
				if(Validate(() => InvoiceNo, x => SelectedSchema == null || !Number.IsValidNumber(x, SelectedSchema.NumberType, SelectedSchema.NumberMinLength), "Brak lub nieprawidłowy format numeru faktury do paragonu"))
					Validate(() => InvoiceNo, x => _storeService.ExistInvoiceToReceipt(new Number(x, NumberPrefix), Global.IdCompany), "Faktury do paragonu o podanym numerze już istnieje");

			if (page == 1)
				Validate(() => CustomerData, x => !x.RunValidation(), "Wybierz lub wprowadź dane klienta");

			if (page == 2)
				Validate(() => OtherData, x => !x.RunValidation(), "Wprowadź inne dane");

			return base.OnValidate(page);
		}

		protected override Boolean OnSaving()
		{
			// The wizard values go into the invoice before SetIdentityData and before printing, so
			// the report codes built from Invoice see them.
			Invoice.RelatedDate = Date;
			Invoice.RelatedInvoiceNo = new Number(InvoiceNo, NumberPrefix);
			Invoice.Customer = CustomerData.Customer;
			Invoice.GTU = GTU.IdDisplay;
			Invoice.OT = OT.IdDisplay;

			Invoice.SetIdentityData();

			// get signature and update customer signature
			var signature = GetCustomerSignature();
			// The signature still goes to the report codes when there is no customer.
			if (CustomerData.Customer != null)
				CustomerData.Customer.Signature = signature;

			var docs = new List<Document>();

			// if any template is checked - print out a document
			var checkedTemplates = SelectedSchema.Templates.Where(x => x.IsChecked).ToList();
			// Printing fills docs before SaveInvoice, so the generated documents are saved with
			// the invoice. With no checked template, docs stays empty.
			if (checkedTemplates.Count > 0)
				ReportViewer.DoPrintout((viewer) =>
				{
					// add plain codes
					viewer.AddPlainCodes(new InvoiceCodes(Global.Settings, Global.PaymentForms, signature).GetItemCodes(Invoice))
					// add invoice items columnar codes
						.AddTableCodes(new InvoiceItemCodes().GetTableCodes(Invoice.Sales))
					// add invoice vats columnar codes
						.AddTableCodes(new InvoiceVatCodes().GetTableCodes(Invoice.SalesVat(false)))
					// generate report
						.Generate(checkedTemplates, docs);
				});

			_storeService.SaveInvoice(Invoice, docs, OtherData.Schedule, false, true);

			MainWindowModel.Current.RefreshBalance();

			return base.OnSaving();
		}

		protected override void SetScheme()
		{
			base.SetScheme();

			if (SelectedSchema != null)
			{
				NumberPrefix = SelectedSchema.NumberPrefix;
				// The number depends on Date, which OnInitialize sets to today, as well as on the
				// number type, prefix and company.
				InvoiceNo = _storeService.GetNextInvoiceToReceiptNo(Date, SelectedSchema.NumberType, NumberPrefix, Global.IdCompany).ToShortString();
			}
			else
			{
				NumberPrefix = "";
				InvoiceNo = "";
			}

			// A null SelectedSchema makes the comparison false, so the OT item is unchecked; a
			// VatMargin of 0 checks it.
			OT.SetCheck("MR_UZ", SelectedSchema?.VatMargin == 0);
		}

		// add invoice thing
		private void AddInvoiceThing(Sale sale)
		{
			var thingModel = new ThingViewModel(sale.Thing, false)
			{
				SaleValue = sale.Amount,
				SaleQuantity = sale.Quantity
			};

			Things.Add(thingModel);
			// This code only ever sets GTU items, never clears them, so the result is every sale's
			// code combined. A thing without a category item or category passes null.
			GTU.SetCheck(thingModel.CategoryItem?.ThingCategory?.GTU, true);

			// ?? binds more loosely than *, so a null product adds 0. For example, quantity 2 with
			// alienation value 50 adds 100.
			InvoicePurchase += thingModel.SaleQuantity * thingModel.AlienationValue ?? 0;
			InvoiceSale += thingModel.SaleQuantity * thingModel.SaleValue;
			InvoiceProfit += thingModel.Profit;
		}
	}
}
