/*
 * Registers a correction to an existing sale invoice or receipt as a multi-page wizard dialog.
 * Show(idInvoice) refuses an invoice that already has a correcting document. Otherwise it loads
 * the invoice and builds two ThingViewModel objects per sale: one lists the original line in
 * BeforeCorrectThings, and the other starts in CorrectedThings as a full return. The delete
 * command moves items between CorrectedThings (returned) and AfterCorrectThings (kept at a revised
 * value), and CalculateSummary re-totals the kept items after each move. OnInitialize picks the
 * original and correction schemes, and SetScheme refills the number and payment form whenever the
 * date changes. OnSaving turns both lists into sale rows of one correction invoice, prints the
 * checked templates and hands everything to the store service.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Model.Common;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Gui.Model.Common;
using Ellenia.Pawnshop.Gui.Model.Config;
using Ellenia.Pawnshop.Gui.Model.Contracts;
using Ellenia.Pawnshop.Gui.Reports;
using Ellenia.Pawnshop.Gui.View.Events;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Gui.Model.Events
{
    /// <summary>
    /// Wizard whose pages are validated in OnValidate and navigated by OnNext/OnBack; the generic
    /// scheme type is the sale scheme chosen for the correction document.
    /// </summary>
    public class CorrectInvoiceViewModel : EventWizardDialogModel<SaleScheme>
    {
        private readonly IStoreService _storeService;
        /// <summary>
        /// The original invoice being corrected, loaded by Show(int); most later steps read its
        /// Sales, totals and payment data.
        /// </summary>
        private Invoice _invoice;
        private bool _receiptConfirmation;
        private CheckableItemViewModel _correctionReasons;
        private DateTime _date;
        private string _numberPrefix;
        private string _invoiceNo;
        private PaymentForm _paymentForm;
        private int _delivery;
        private SaleScheme _invoiceSchema;
        /// <summary>
        /// TotalSale, TotalPurchase and TotalProfit describe the kept items after correction and
        /// are rebuilt by CalculateSummary.
        /// </summary>
        private decimal _totalSale;
        private decimal _totalPurchase;
        private decimal _totalProfit;
        /// <summary>
        /// InvoiceSale, InvoicePurchase and InvoiceProfit describe the original invoice;
        /// AddInvoiceThing adds to them once per sale.
        /// </summary>
        private decimal _invoiceSale;
        private decimal _invoicePurchase;
        private decimal _invoiceProfit;
        private IList<PaymentForm> _paymentForms;

        public CorrectInvoiceViewModel()
            : base(new CorrectInvoiceView(), SchemeType.InvoiceSale)
        {
            _storeService = ServiceLocator.GetService<IStoreService>();

            CustomerData = new CustomerDataViewModel(false, true, false, false);
            DeleteThingCommand = new DelegateCommand(OnDeleteThing);
            BeforeCorrectThings = new ObservableCollection<ThingViewModel>();
            CorrectedThings = new ObservableCollection<ThingViewModel>();
            AfterCorrectThings = new ObservableCollection<ThingViewModel>();
            GTU = new CheckableItemViewModel(ThingCategory.GTUItems, "");
            OT = new CheckableItemViewModel(Invoice.OTItems, "");
            // Each reason's description serves as both key and display value, so the selection
            // saved as CorrectionReason is description text.
            CorrectionReasons = new CheckableItemViewModel(Global.CorrectionReasons.ToDictionary(k => k.Description, v => v.Description), "");
            // Defining payment forms and correction reasons, and editing the payment form, are
            // each gated by role membership checks on the current principal.
            DefinePaymentFormsCommand = new DelegateCommand(OnDefinePaymentForms, () => PrincipalHelper.Principal.IsInRole("613"));
            DisablePaymentForm = !PrincipalHelper.Principal.IsInRole("341");
            DefineCorrectionReasonsCommand = new DelegateCommand(OnDefineCorrectionReasons, () => PrincipalHelper.Principal.IsInRole("616"));
        }

        public CustomerDataViewModel CustomerData { get; set; }

        public Invoice Invoice { get { return _invoice; } set { SetProperty(ref _invoice, value, () => Invoice); } }

        public bool ReceiptConfirmation { get { return _receiptConfirmation; } set { SetProperty(ref _receiptConfirmation, value, () => ReceiptConfirmation); } }

        public CheckableItemViewModel CorrectionReasons { get { return _correctionReasons; } set { SetProperty(ref _correctionReasons, value, () => CorrectionReasons); } }

        public bool DisablePaymentForm { get; set; }

        #region Invoice.2

        /// <summary>
        /// Setting the date reruns SetScheme, so with a scheme selected it requests a fresh invoice
        /// number and reselects the payment form, replacing earlier edits to both.
        /// </summary>
        public DateTime Date { get { return _date; } set { SetProperty(ref _date, value, () => Date); SetScheme(); } }

        public string NumberPrefix { get { return _numberPrefix; } set { SetProperty(ref _numberPrefix, value, () => NumberPrefix); } }

        public string InvoiceNo { get { return _invoiceNo; } set { SetProperty(ref _invoiceNo, value, () => InvoiceNo); } }

        /// <summary>
        /// Delivery follows the chosen form (0 when none), and ShowSplitPayment is re-raised
        /// because it depends on the form's type.
        /// </summary>
        public PaymentForm PaymentForm { get { return _paymentForm; } set { SetProperty(ref _paymentForm, value, () => PaymentForm); Delivery = PaymentForm == null ? 0 : PaymentForm.Delivery; OnPropertyChanged(() => ShowSplitPayment); } }

        /// <summary>
        /// The split-payment option applies only when the correction scheme's document type is
        /// CORRECT_INVOICE and the payment form is a transfer.
        /// </summary>
        public bool ShowSplitPayment { get { return SelectedSchema.DocType == SaleScheme.CORRECT_INVOICE && PaymentForm?.Type == PaymentForm.TRANSFER; } }

        /// <summary>
        /// Initialised from the original invoice in Show; OnSaving stores it only while
        /// ShowSplitPayment is true, otherwise false.
        /// </summary>
        public bool SplitPayment { get; set; }

        public int Delivery { get { return _delivery; } set { SetProperty(ref _delivery, value, () => Delivery); } }

        public SaleScheme InvoiceSchema { get { return _invoiceSchema; } set { SetProperty(ref _invoiceSchema, value, () => InvoiceSchema); } }

        #region currency calculation

        public decimal TotalSale { get { return _totalSale; } set { SetProperty(ref _totalSale, value, () => TotalSale); } }

        public decimal TotalPurchase { get { return _totalPurchase; } set { SetProperty(ref _totalPurchase, value, () => TotalPurchase); } }

        public decimal TotalProfit { get { return _totalProfit; } set { SetProperty(ref _totalProfit, value, () => TotalProfit); } }

        public decimal InvoiceSale { get { return _invoiceSale; } set { SetProperty(ref _invoiceSale, value, () => InvoiceSale); } }

        public decimal InvoicePurchase { get { return _invoicePurchase; } set { SetProperty(ref _invoicePurchase, value, () => InvoicePurchase); } }

        public decimal InvoiceProfit { get { return _invoiceProfit; } set { SetProperty(ref _invoiceProfit, value, () => InvoiceProfit); } }

        #endregion

        public IList<PaymentForm> PaymentForms { get { return _paymentForms; } set { SetProperty(ref _paymentForms, value, () => PaymentForms); } }

        public ObservableCollection<ThingViewModel> BeforeCorrectThings { get; set; }

        public ObservableCollection<ThingViewModel> CorrectedThings { get; set; }

        public ObservableCollection<ThingViewModel> AfterCorrectThings { get; set; }

        public CheckableItemViewModel GTU { get; set; }

        public CheckableItemViewModel OT { get; set; }

        #endregion

        #region Commands

        public DelegateCommand DeleteThingCommand { get; set; }

        /// <summary>
        /// Toggles an item between returned and kept. Returning sets the quantity negative, e.g. a
        /// sale of 2 becomes -2. Keeping sets it back to 2. Both moves reset the value to the
        /// original unit price and set the item's GTU flag to match, then re-total.
        /// </summary>
        private void OnDeleteThing()
        {
            var thingViewModel = DeleteThingCommand.Parameter as ThingViewModel;
            if (thingViewModel != null)
            {
                if (CorrectedThings.Contains(thingViewModel))
                {
                    thingViewModel.CorrectedQuantity = thingViewModel.SaleQuantity;
                    thingViewModel.CorrectedValue = thingViewModel.SaleValue;
                    AfterCorrectThings.Add(thingViewModel);
                    CorrectedThings.Remove(thingViewModel);
                    GTU.SetCheck(thingViewModel.CategoryItem?.ThingCategory?.GTU, false);
                }
                else if (AfterCorrectThings.Contains(thingViewModel))
                {
                    thingViewModel.CorrectedQuantity = -thingViewModel.SaleQuantity;
                    thingViewModel.CorrectedValue = thingViewModel.SaleValue;
                    CorrectedThings.Add(thingViewModel);
                    AfterCorrectThings.Remove(thingViewModel);
                    GTU.SetCheck(thingViewModel.CategoryItem?.ThingCategory?.GTU, true);
                }
                CalculateSummary();
            }
        }

        public DelegateCommand DefinePaymentFormsCommand { get; set; }

        /// <summary>
        /// After the dialog is confirmed, the list is replaced and the form whose Id matches the
        /// scheme's IdPaymentForm is selected; if none matches the form becomes null and Delivery
        /// drops to 0.
        /// </summary>
        private void OnDefinePaymentForms()
        {
            var viewModel = new DefinePaymentFormsViewModel();
            if (viewModel.Show())
            {
                PaymentForms = viewModel.OriginPaymentForms;
                PaymentForm = PaymentForms.FirstOrDefault(x => x.Id == SelectedSchema.IdPaymentForm);
            }
        }

        public DelegateCommand DefineCorrectionReasonsCommand { get; set; }

        /// <summary>
        /// Rebuilding the reason list replaces the view model, so any reason already ticked is lost
        /// and must be chosen again.
        /// </summary>
        private void OnDefineCorrectionReasons()
        {
            var viewModel = new DefineCorrectionReasonsViewModel();
            if (viewModel.Show())
            {
                Global.ResetCorrectionReasons();
                CorrectionReasons = new CheckableItemViewModel(Global.CorrectionReasons.ToDictionary(k => k.Description, v => v.Description), "");
            }
        }

        #endregion

        #region Wizard Data

        /// <summary>
        /// Entry point. If a correcting invoice already exists it shows that document's number and
        /// returns false without opening the dialog.
        /// </summary>
        public bool Show(int idInvoice)
        {
            var correctInvoice = _eventsService.GetCorrectingInvoice(idInvoice);
            
            if (correctInvoice != null)
            {
                MessageBox.ShowMessage($"Wybrana pozycja jest już skorygowana dokumentem o numerze:\n{correctInvoice.InvoiceNo}", true);
                return false;
            }

            Invoice = _eventsService.GetInvoice(idInvoice);
            // The customer panel is prefilled only when the original invoice names a customer.
            if (Invoice.IdCustomer != null)
                    CustomerData.SetCustomer(Invoice.IdCustomer.Value);
            SplitPayment = Invoice.SplitPayment;

            // Fills all three item lists and the Invoice* totals before the dialog opens;
            // OnInitialize reads both Invoice and InvoiceSale.
            foreach (var sale in Invoice.Sales)
            {
                AddInvoiceThing(sale);
            }

            return Show();
        }

        /// <summary>
        /// Picks the original scheme from the first sale's IdSchema. First() throws on an invoice
        /// with no sales, so at least one sale is required.
        /// </summary>
        protected override void OnInitialize()
        {
            PaymentForms = Global.PaymentForms;
            // Assigning Date runs SetScheme with whatever SelectedSchema holds at this moment,
            // before the correction scheme is chosen below.
            Date = DateTime.Today;

            var schemas = _configurationService.GetSaleSchemes(Global.IdCompany);
            InvoiceSchema = schemas.FirstOrDefault(x => x.Id == Invoice.Sales.First().IdSchema);
            // When the original scheme is not found, VAT margin and document type fall back to 0.
            var vatMargin = InvoiceSchema?.VatMargin ?? 0;
            var docType = InvoiceSchema?.DocType ?? 0;
            // The correction scheme is the one whose document type is two above the original's,
            // with the same VatMargin; if none exists SelectedSchema is null, and page 1
            // validation reports it.
            SelectedSchema = schemas.FirstOrDefault(x => x.DocType == docType + 2 && x.VatMargin == vatMargin);
            // Invoice.Total is overwritten with the sum of quantity times amount built in
            // AddInvoiceThing. TotalVat is recomputed from the sales only when the original scheme
            // was found.
            Invoice.Total = InvoiceSale;
            if (InvoiceSchema != null)
                Invoice.TotalVat = Invoice.Sales.Sum(x => x.Vat);

            base.OnInitialize();
        }

        /// <summary>
        /// Cancelling needs the user's confirmation before the base cancel logic runs.
        /// </summary>
        protected override bool OnCanceling()
        {
            return MessageBox.ShowQuestion(@"Czy na pewno chcesz zrezygnować z rejestracji korekty sprzedaży?")
                    && base.OnCanceling();
        }

        protected override bool OnValidate(int page)
        {
            // Receipt status depends on the original document's scheme, not the correction's; it
            // changes the duplicate-number lookup and skips customer validation.
            var receipt = InvoiceSchema?.DocType == SaleScheme.RECEIPT;

            if (page == 0)
            {
                // Receipt handover must be confirmed only when the original invoice carries a
                // fiscal receipt number.
                Validate(() => ReceiptConfirmation, x => !x && Invoice.FiscalReceiptNo != null, "Powierdź odbiór paragonu");
            }

            if (page == 1)
            {
                // The nesting means the number format is checked only once a scheme exists, and
                // the duplicate lookup runs only when the format passes.
                if (Validate(() => SelectedSchema, x => x == null, "Brak schematu operacji"))
                {
                    if(Validate(() => InvoiceNo, x => !Number.IsValidNumber(x, SelectedSchema.NumberType, SelectedSchema.NumberMinLength), "Brak lub nieprawidłowy format numeru faktury korekty"))
                        Validate(() => InvoiceNo, x => _storeService.ExistInvoice(new Number(x, NumberPrefix), receipt, Global.IdCompany), "Korekta faktury o podanym numerze już istnieje");
                }

                Validate(() => PaymentForm, x => PaymentForm == null, "Wybierz formę płatności");
                // Every item still kept must have a positive corrected unit value; returned items
                // are not checked here.
                Validate(() => AfterCorrectThings, x => x.Any(y => y.CorrectedValue <= 0), "Określ wartość sprzedaży towarów po dokonanej korekcie");
            }

            // Customer data is validated only for non-receipts, matching the page skip in OnNext
            // and OnBack.
            if (page == 2 && !receipt)
            {
                Validate(() => CustomerData, x => !x.RunValidation(), "Wybierz lub wprowadź dane klienta");
            }

            if (page == 3)
            {
                // A missing correction reason shows an extra error and returns false at once, so
                // other-data and base validation are not reached for this page.
                if (!Validate(() => CorrectionReasons, x => string.IsNullOrEmpty(x.IdDisplay), "Wprowadź powód korekty"))
                {
                    MessageBox.ShowError("Korekta dokumentu sprzedaży wymaga wybrania powodu!");
                    return false; 
                }
                Validate(() => OtherData, x => !x.RunValidation(), "Wprowadź inne dane");
            }

            return base.OnValidate(page);
        }

        /// <summary>
        /// Builds the correction document. Correction is the change in gross total, e.g. original
        /// 500 and kept total 300 give -200. PaymentDate is the correction date plus the form's
        /// term in days.
        /// </summary>
        protected override bool OnSaving()
        {
            var correction = new Invoice
            {
                IdParent = Invoice.Id,
                InvoiceNo = new Number(InvoiceNo, NumberPrefix),
                Date = Date,
                Type = SelectedSchema.VatMargin,
                DocType = SelectedSchema.DocType,
                Total = TotalSale,
                TotalVat = Invoice.TotalVat,
                Customer = CustomerData.Customer,
                Description = OtherData.AdditionalInfo,
                PaymentForm = PaymentForm.Type,
                PaymentFormId = PaymentForm.Id,
                PaymentDate = Date.AddDays(PaymentForm.Days),
                Correction = TotalSale - InvoiceSale,
                Settled = PaymentForm.Settle,
                Delivery = Delivery,
                CorrectionReason = CorrectionReasons.IdDisplay,
                SplitPayment = ShowSplitPayment ? SplitPayment : false,
                GTU = GTU.IdDisplay,
                OT = OT.IdDisplay
            };

            correction.SetIdentityData();
            // Returned items: the thing's sold status is reverted, Turn is set, VAT and profit are
            // the negated original values, and all after-correction fields are zero.
            foreach (var viewModel in CorrectedThings)
            {
                // The item's current alienation and sale values are written back to the Thing
                // before it is attached to the new sale.
                viewModel.Thing.AlienationValue = viewModel.AlienationValue;
                viewModel.Thing.Price = viewModel.SaleValue;
                var sale = correction.NewSale();
                sale.IdContract = viewModel.Thing.Contract.Id;
                sale.Schema = SelectedSchema;
                sale.Thing = viewModel.Thing;
                sale.Thing.RevertSoldStatus();
                sale.Date = Date;
                sale.Turn = true;
                sale.Amount = viewModel.CorrectedValue.Value;
                sale.Vat = -viewModel.InvoiceVat;
                sale.Profit = -viewModel.InvoiceProfit;
                sale.VatRate = viewModel.InvoiceVatRate;
                sale.Quantity = viewModel.CorrectedQuantity;
                sale.QuantityAfterCorrection = 0;
                sale.AmountAfterCorrection = 0;
                sale.VatAfterCorrection = 0;
                sale.RegDescription = "Zwr. towaru - " + CustomerData.CustomerName;
                // Quantity is negative here, so the balance is negative when the form sets
                // balances, e.g. -3 × 33.335 = -100.005, rounded away from zero to -100.01.
                sale.Balance = PaymentForm.SetBalance ? Math.Round(viewModel.CorrectedQuantity * viewModel.CorrectedValue.Value, 2, MidpointRounding.AwayFromZero) : 0;
                sale.ContractNo = viewModel.ContractNo;
                correction.TotalVat += sale.Vat;
                sale.SetIdentityData(OtherData.UserSymbol);
                correction.Sales.Add(sale);
            }

            // Evaluated once before the loop, since it depends on the lists and payment form, not
            // on each sale.
            var revertBalance = ShouldBeBalanceReverted();
            // Kept items: Amount is the change in unit value, e.g. sold at 100 and corrected to 80
            // gives -20; the after-correction fields hold the new quantity and value.
            foreach (var thingViewModel in AfterCorrectThings)
            {
                thingViewModel.Thing.AlienationValue = thingViewModel.AlienationValue;
                thingViewModel.Thing.Price = thingViewModel.SaleValue;
                var sale = correction.NewSale();
                sale.IdContract = thingViewModel.Thing.Contract.Id;
                sale.Schema = SelectedSchema;
                sale.Thing = thingViewModel.Thing;
                sale.Date = Date;
                sale.Turn = false;
                sale.Amount = thingViewModel.CorrectedValue.Value - thingViewModel.SaleValue;
                sale.VatRate = thingViewModel.InvoiceVatRate;
                sale.Quantity = thingViewModel.CorrectedQuantity;
                sale.QuantityAfterCorrection = thingViewModel.CorrectedQuantity;
                sale.AmountAfterCorrection = thingViewModel.CorrectedValue.GetValueOrDefault();
                // VAT is recomputed on the corrected gross total (quantity × value, 0 when the
                // value is null) and the corrected profit, then floored at 0; Vat is the
                // difference from the original line's VAT.
                sale.VatAfterCorrection = Math.Max(0m, CalculateCorrectedVat(thingViewModel.CorrectedQuantity * thingViewModel.CorrectedValue ?? 0m, thingViewModel.CorrectedProfit ?? 0m, thingViewModel.InvoiceVatRate));
                sale.Vat = sale.VatAfterCorrection - thingViewModel.InvoiceVat;
                // Negative corrected profit is floored at 0 before subtracting the original
                // profit.
                sale.Profit = Math.Max(0m, thingViewModel.CorrectedProfit.GetValueOrDefault()) - thingViewModel.InvoiceProfit;
                sale.RegDescription = "Korekta sprz. - " + CustomerData.CustomerName;
                sale.ContractNo = thingViewModel.ContractNo;

                // When only the payment form changed, the balance is set only where the new form's
                // SetBalance disagrees with the original sale's balance. It adds the original
                // quantity × amount, or negates it when the new form does not set balances;
                // otherwise Balance keeps its default.
                if (revertBalance)
                {
                    // Each kept item was built from one of these sales in AddInvoiceThing, so a
                    // matching original sale is expected.
                    var oldsale = Invoice.Sales.FirstOrDefault(x => x.Thing.Id == thingViewModel.Thing.Id);
                    if (oldsale.Balance == 0 && PaymentForm.SetBalance)
                        sale.Balance = Math.Round(oldsale.Quantity * oldsale.Amount, 2, MidpointRounding.AwayFromZero);
                    else if (oldsale.Balance != 0 && !PaymentForm.SetBalance)
                        sale.Balance = -Math.Round(oldsale.Quantity * oldsale.Amount, 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    // Otherwise the balance is the sold quantity times the unit value change, e.g.
                    // 2 × -20 = -40, or 0 when the form does not set balances.
                    sale.Balance = PaymentForm.SetBalance ? Math.Round(thingViewModel.SaleQuantity * sale.Amount, 2, MidpointRounding.AwayFromZero) : 0;
                }

                correction.TotalVat += sale.Vat;
                sale.SetIdentityData(OtherData.UserSymbol);
                correction.Sales.Add(sale);
            }

            correction.CorrectionVat = correction.TotalVat - Invoice.TotalVat;

            // The captured signature is attached to the customer if one is set and is also passed
            // to the invoice and correction code generators.
            var signature = GetCustomerSignature();
            if (CustomerData.Customer != null)
                CustomerData.Customer.Signature = signature;

            var documents = new List<Document>();
            // Only checked templates are printed. The printout combines the original invoice's
            // codes, item and VAT tables with the correction's, and the generated documents are
            // stored with the invoice.
            var checkedTemplates = SelectedSchema.Templates.Where(x => x.IsChecked).ToList();
            if (checkedTemplates.Count > 0)
            {
                ReportViewer.DoPrintout(viewer => viewer
                    .AddPlainCodes(new InvoiceCodes(Global.Settings, Global.PaymentForms, signature).GetItemCodes(Invoice))
                    .AddTableCodes(new InvoiceItemCodes().GetTableCodes(Invoice.Sales, false))
                    .AddTableCodes(new InvoiceVatCodes().GetTableCodes(Invoice.SalesVat(false), false))
                    .AddPlainCodes(new InvoiceCorrectionCodes(Global.Settings, Global.PaymentForms, signature).GetItemCodes(correction))
                    .AddTableCodes(new InvoiceCorrectionItemCodes().GetTableCodes(correction.Sales, false))
                    .AddTableCodes(new InvoiceCorrectionVatCodes().GetTableCodes(correction.SalesVat(true), false))
                    .Generate(checkedTemplates, documents));
            }

            // The balance display is refreshed after saving because sale rows may carry balance
            // amounts.
            _storeService.SaveInvoice(correction, documents, OtherData.Schedule, false, false);
            MainWindowModel.Current.RefreshBalance();

            return base.OnSaving();
        }

        /// <summary>
        /// True when nothing is returned and every kept item's total still equals its original
        /// gross value, while each original sale's balance state disagrees with the current form's
        /// SetBalance. That is the case where only the payment form changed.
        /// </summary>
        public bool ShouldBeBalanceReverted()
        {
            return
                !CorrectedThings.Any() &&
                AfterCorrectThings.All(x =>
                {
                    var sale = Invoice.Sales.FirstOrDefault(y => y.Thing.Id == x.Thing.Id);
                    return x.SaleTotalValue == sale.GrossValue &&
                           ((PaymentForm.SetBalance && sale.Balance == 0) ||
                           (!PaymentForm.SetBalance && sale.Balance != 0));
                });
        }

        /// <summary>
        /// From page 1 the customer page is skipped (1 → 3) unless the original document is an
        /// INVOICE; every other step advances by one.
        /// </summary>
        protected override bool OnNext()
        {
            SelectedPage += SelectedPage != 1 || (InvoiceSchema?.DocType ?? 0) == SaleScheme.INVOICE ? 1 : 2;
            return true;
        }

        protected override bool OnBack()
        {
            // Mirrors OnNext: going back from page 3 lands on page 1 unless the original document
            // is an INVOICE.
            SelectedPage -= SelectedPage != 3 || (InvoiceSchema?.DocType ?? 0) == SaleScheme.INVOICE ? 1 : 2;
            return true;
        }

        /// <summary>
        /// Creates two separate view models over the same Thing: one frozen copy for display and
        /// original totals, and one working copy that starts as a full return.
        /// </summary>
        private void AddInvoiceThing(Sale sale)
        {
            var before = new ThingViewModel(sale.Thing, false)
            {
                SaleValue = sale.Amount,
                SaleQuantity = sale.Quantity
            };
            BeforeCorrectThings.Add(before);
            // Precedence makes this (quantity × alienation value) ?? 0, so a missing alienation
            // value adds nothing to the purchase total.
            InvoicePurchase += before.SaleQuantity * before.AlienationValue ?? 0m;
            InvoiceSale += before.SaleQuantity * before.SaleValue;
            InvoiceProfit += before.Profit;
            var after = new ThingViewModel(sale.Thing, false)
            {
                SaleQuantity = sale.Quantity,
                SaleValue = sale.Amount,
                CorrectedQuantity = -sale.Quantity,
                CorrectedValue = sale.Amount,
                InvoiceVat = sale.Vat,
                InvoiceProfit = sale.Profit,
                InvoiceVatRate = sale.VatRate,
            };
            CorrectedThings.Add(after);
            // Only the working copy is subscribed, so editing its value re-totals in whichever
            // list it currently sits.
            after.SaleValueChanged += (o, thingViewModelEventArgs) => CalculateSummary();
        }

        /// <summary>
        /// Only kept items count toward the totals, so while everything is returned, as it is after
        /// Show, all three totals are 0.
        /// </summary>
        private void CalculateSummary()
        {
            decimal totalSale = 0, totalPurchase = 0, totalProfit = 0;

            foreach (var viewModel in AfterCorrectThings)
            {
                totalSale += viewModel.CorrectedQuantity * viewModel.CorrectedValue ?? 0m;
                totalProfit += viewModel.CorrectedProfit ?? 0m;
                totalPurchase += viewModel.CorrectedQuantity * viewModel.AlienationValue ?? 0m;
            }

            TotalPurchase = totalPurchase;
            TotalSale = totalSale;
            TotalProfit = totalProfit;
        }

        /// <summary>
        /// A scheme VatMargin of 2 yields no VAT. With VatMargin 0 the tax base is the profit,
        /// otherwise the sale value. Negative rates count as 0.
        /// </summary>
        private decimal CalculateCorrectedVat(decimal sale, decimal profit, decimal vatRate)
        {
            var vatMargin = InvoiceSchema?.VatMargin ?? 0;
            if (vatMargin == 2) return 0;
            var value = vatMargin == 0 ? profit : sale;
            // Extracts the VAT contained in a gross value, e.g. 123 at rate 23: 123 - 123/1.23 =
            // 23.00, rounded to 2 places away from zero.
            return Math.Round((value - value / (1 + (0.01m * Math.Max(0, vatRate)))), 2, MidpointRounding.AwayFromZero);
        }

        #endregion

        #region Events

        protected override void SetScheme()
        {
            if (SelectedSchema != null)
            {
                NumberPrefix = SelectedSchema.NumberPrefix;
                InvoiceNo = _storeService.GetNextInvoiceNo(Date, SelectedSchema.NumberType, NumberPrefix, Global.IdCompany).ToShortString();
                // Prefers a form of the original's type with the same term in days as the original
                // invoice, then any form of that type, then the first form in the list.
                var forms = PaymentForms.Where(x => x.Type == Invoice.PaymentForm).ToList();
                PaymentForm = forms.FirstOrDefault(x => x.Days == (Invoice.PaymentDate - Invoice.Date).Days) ?? forms.FirstOrDefault() ?? PaymentForms.FirstOrDefault();
            }
            else
            {
                // With no scheme the number fields are emptied and the payment form is cleared,
                // which also resets Delivery to 0.
                NumberPrefix = "";
                InvoiceNo = "";
                PaymentForm = null;
            }
            // The OT item with this key is checked only when the selected scheme's VatMargin is 0,
            // and is unchecked otherwise, including when no scheme is selected.
            OT.SetCheck("MR_UZ", SelectedSchema?.VatMargin == 0);
        }

        #endregion
    }
}
