/*
 * Holds four mappings onto string keys for the Codes<T> base, each passing its own argument to the
 * base constructor. InvoiceCodes maps an Invoice header, InvoiceItemCodes maps each Sale line,
 * InvoiceViewCodes maps an InvoiceView row, and InvoiceCorrectionCodes maps an Invoice as a
 * correction. The two Invoice mappings take Settings and a list of PaymentForm. They use the list
 * to look up the payment form description and the settings to decide whether the customer
 * signature is included. Every call builds a new dictionary, and the shared fields are only read.
 */
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Store;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Core.Services.Model.Customers;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    /// <summary>
    /// Invoice amounts are read from the item, with one exception: the net value is derived as
    /// Total minus TotalVat. Customer fields fall back to fixed text when there is no customer.
    /// </summary>
    public class InvoiceCodes : Codes<Invoice>
    {
        /// <summary>
        /// Searched on each GetCodes call for the entry whose Id equals the invoice's
        /// PaymentFormId.
        /// </summary>
        private readonly IList<PaymentForm> _paymentForms;
        /// <summary>
        /// Only SignaturePad is read, and only when the invoice has a customer.
        /// </summary>
        private readonly Settings _settings;

        public InvoiceCodes(Settings settings, IList<PaymentForm> paymentForms)
            : base("fak")
        {
            _settings = settings;
            _paymentForms = paymentForms;
        }

        /// <summary>
        /// "data_wyst" is DateTime.Today at the moment of the call, not a date from the invoice, so
        /// the same invoice gives different values on different days. "sposob_zap_op" is the
        /// Description of the first payment form with a matching Id, or null if none matches.
        /// "netto" is derived: Total 123.00 with TotalVat 23.00 gives 100.00. With a null Customer,
        /// "kli_nazwa" is "(sprzedaż detaliczna)" and the other customer keys are empty text.
        /// "nr_umowy" joins the distinct non-null contract numbers of Sales with ", ", so numbers
        /// A, A, B give "A, B" and no numbers give "".
        /// </summary>
        protected override IDictionary<string, object> GetCodes(Invoice item) =>
            new Dictionary<string, object>
            {
                { "numer",             item.InvoiceNo?.ToFullString() },
                { "data_sprz",         item.Date },
                { "data_wyst",         System.DateTime.Today },
                { "data_wyd",          item.Date },
                { "termin_zap",        item.PaymentDate },
                { "sposob_zap",        item.PaymentFormDesc },
                { "sposob_zap_op",     _paymentForms.Where(x => x.Id == item.PaymentFormId).Select(x => x.Description).FirstOrDefault() },
                { "opis",              item.Description },
                { "brutto",            item.Total },
                { "netto",             item.Total - item.TotalVat },
                { "vat",               item.TotalVat },
                { "vat_st",            item.TotalVatRateDesc },
                { "slownie",           item.Total.Verbalize(includeCents: true) },
                { "kli_nazwa",         item.Customer?.Name ?? "(sprzedaż detaliczna)" },
                { "kli_nip",           item.Customer?.Nip ?? "" },
                { "kli_adres",         item.Customer?.Address.ToString() ?? "" },
                { "kli_adres_dl",      item.Customer?.Address.AddressWithPostCode ?? "" },
                { "kli_adres_dl2",     item.Customer?.Address.AddressWithPostCode2Lines ?? "" },
                { "kli_podpis",        GetSignature(item.Customer) },
                { "typ",               item.Settled ? "Należność" : "Do zapłaty" },
                { "numer_f",           item.RelatedInvoiceNo?.ToFullString() },
                { "data_f",            item.RelatedDate },
                { "nr_umowy",          string.Join(", ", item.Sales.Where(x => x.ContractNo != null).Select(x => x.ContractNo + "").Distinct()) },
                { "dostawa",           item.DeliveryDesc },
                { "mpp",               item.SplitPayment ? "Mechanizm podzielonej płatności" : null },
            };

        /// <summary>
        /// Because the &amp;&amp; checks customer first, _settings is not read when there is no
        /// customer. The result is null unless a customer exists and SignaturePad is on; in that
        /// case it is the customer's Signature bytes.
        /// </summary>
        private byte[] GetSignature(Customer customer)
        {
            return (customer != null && _settings.SignaturePad) ? customer.Signature : null;
        }
    }

    /// <summary>
    /// Maps one Sale line of an invoice, passing "fakp" to the Codes&lt;T&gt; base. Every value
    /// except the item description comes from the sale unchanged.
    /// </summary>
    public class InvoiceItemCodes : Codes<Sale>
    {
        public InvoiceItemCodes()
            : base("fakp")
        {
        }

        /// <summary>
        /// "towar" is empty text, not null, when Thing is null or its Description is null.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(Sale item) =>
            new Dictionary<string, object>
            {
                { "towar",          item.Thing?.Description ?? "" },
                { "ile",            item.QuantityDesc },
                { "cena",           item.Amount },
                { "netto",          item.NetValue },
                { "zysk",           item.Profit },
                { "vat",            item.Vat },
                { "vat_st",         item.VatRateDesc },
                { "brutto",         item.GrossValue },
                { "nr_umowy",       item.ContractNo }
            };
    }

    /// <summary>
    /// Maps an InvoiceView row, passing "fa" to the Codes&lt;T&gt; base. All amounts are read from
    /// the item as given.
    /// </summary>
    public class InvoiceViewCodes : Codes<InvoiceView>
    {
        public InvoiceViewCodes()
            : base("fa")
        {
        }

        /// <summary>
        /// The invoice number is given three ways. "numer" is the raw value, "numer_dl" is
        /// ToFullString text or null, and "numer2" is the same text but falls back to the literal
        /// "Ł Ą C Z N I E:" when InvoiceNo is null.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(InvoiceView item) =>
            new Dictionary<string, object>
            {
                { "data",                   item.Date },
                { "tresc",                  item.Description },
                { "numer",                  item.InvoiceNo },
                { "numer_dl",               item.InvoiceNo?.ToFullString() },
                { "numer2",                 item.InvoiceNo != null ? item.InvoiceNo.ToFullString() : "Ł Ą C Z N I E:" },
                { "nabywca",                item.Name },
                { "forma_platnosci",        item.PaymentFormDesc },
                { "nr_paragonu",            item.FiscalReceiptNo },
                { "nr_dok_koryg",           item.ParentInvoiceNo },
                { "data_dok_koryg",         item.ParentDate },
                { "nr_paragonu_koryg",      item.ParentFiscalReceiptNo },
                { "powod_korekty",          item.CorrectionReason },
                { "zysk_strata",            item.ProfitLoss },
                { "zakup",                  item.Purchase },
                { "marza",                  item.Profit },
                { "sprzedaz",               item.Sale },
                { "typ",                    item.TypeDesc },
                { "vat",                    item.Vat },
                { "marza_sprz",             item.ProfitSale },
                { "marza_bru",              item.ProfitGross },
                { "marza_net",              item.ProfitNet },
                { "marza_vat",              item.ProfitVat },
                { "sprzedaz_bru",           item.SaleGross },
                { "sprzedaz_net",           item.SaleNet },
                { "sprzedaz_vat",           item.SaleVat },
                { "sprzedaz_odwr",          item.SaleReverted },

            };
    }

    /// <summary>
    /// Maps an Invoice as a correction document, passing "fakk" to the Codes&lt;T&gt; base. The
    /// correction amounts are shown as absolute values, and their sign is carried only by the
    /// "operacja" and "typ" texts.
    /// </summary>
    public class InvoiceCorrectionCodes : Codes<Invoice>
    {
        /// <summary>
        /// Searched on each call for the description whose Id matches the invoice's PaymentFormId.
        /// </summary>
        private readonly IList<PaymentForm> _paymentForms;
        /// <summary>
        /// Only SignaturePad is read, inside GetSignature.
        /// </summary>
        private readonly Settings _settings;

        /// <summary>
        /// Both arguments are only stored here and are read later, on each GetCodes call.
        /// </summary>
        public InvoiceCorrectionCodes(Settings settings, IList<PaymentForm> paymentForms)
            : base("fakk")
        {
            _settings = settings;
            _paymentForms = paymentForms;
        }

        /// <summary>
        /// For Correction -50: "korekta" is 50, "slownie" verbalizes 50, "operacja" is
        /// "Pomniejszenie", and "typ" comes from InvoiceType with the negative value. A Correction
        /// of 0 counts as an increase. "korekta_vat" drops the sign of CorrectionVat, and the
        /// direction texts depend on Correction alone. Customer fallbacks, the "data_wyst" date of
        /// today and the joined contract numbers work the same as in InvoiceCodes.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(Invoice item) =>
            new Dictionary<string, object>
            {
                { "numer",             item.InvoiceNo?.ToFullString() },
                { "data_sprz",         item.Date },
                { "data_wyst",         System.DateTime.Today },
                { "data_wyd",          item.Date },
                { "termin_zap",        item.PaymentDate },
                { "sposob_zap",        item.PaymentFormDesc },
                { "sposob_zap_op",     _paymentForms.Where(x => x.Id == item.PaymentFormId).Select(x => x.Description).FirstOrDefault() },
                { "opis",              item.Description },
                { "brutto",            item.Total },
                { "netto",             item.Total - item.TotalVat },
                { "vat",               item.TotalVat },
                { "vat_st",            item.TotalVatRateDesc },
                { "kli_nazwa",         item.Customer?.Name ?? "(sprzedaż detaliczna)" },
                { "kli_nip",           item.Customer?.Nip ?? "" },
                { "kli_adres",         item.Customer?.Address.ToString() ?? "" },
                { "kli_adres_dl",      item.Customer?.Address.AddressWithPostCode ?? "" },
                { "kli_adres_dl2",     item.Customer?.Address.AddressWithPostCode2Lines ?? "" },
                { "kli_podpis",        GetSignature(item.Customer) },
                { "korekta",           System.Math.Abs(item.Correction) },
                { "korekta_vat",       System.Math.Abs(item.CorrectionVat) },
                { "slownie",           System.Math.Abs(item.Correction).Verbalize(includeCents: true) },
                { "operacja",          item.Correction >= 0 ? "Powiększenie" : "Pomniejszenie" },
                { "typ",               InvoiceType(item.Settled, item.Correction) },
                { "nr_umowy",          string.Join(", ", item.Sales.Where(x => x.ContractNo != null).Select(x => x.ContractNo + "").Distinct()) },
                { "dostawa",           item.DeliveryDesc },
                { "powod_korekty",     item.CorrectionReason },
                { "mpp",               item.SplitPayment ? "Mechanizm podzielonej płatności" : null },
            };

        /// <summary>
        /// Picks one of four texts from two inputs. A correction at or above zero gives "Należność"
        /// if settled and "Do zapłaty" otherwise. A negative correction gives "Zwrot" if settled
        /// and "Do zwrotu" otherwise.
        /// </summary>
        private string InvoiceType(bool settlet, decimal correction)
        {
            if (correction >= 0)
            {
                return settlet ? "Należność" : "Do zapłaty";
            }
            else
            {
                return settlet ? "Zwrot" : "Do zwrotu";
            }
        }

        /// <summary>
        /// Returns null when there is no customer or SignaturePad is off, and customer.Signature
        /// otherwise. The customer check comes first, so _settings is not read for a null customer.
        /// </summary>
        private byte[] GetSignature(Customer customer)
        {
            return (customer != null && _settings.SignaturePad) ? customer.Signature : null;
        }
    }
}
