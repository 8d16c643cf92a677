/*
 * Builds the named values for printing a sales invoice, its line items and the rows of an invoice
 * list. InvoiceCodes reads an Invoice together with its Customer, its Sales and the global payment
 * form list. InvoiceItemCodes maps each Sale line, and InvoiceViewCodes maps one InvoiceView row.
 * Each class gives the Codes base constructor its own string and overrides GetCodes to return a
 * new dictionary for every item.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ellenia.Core.Gui.Reports;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Core.Gui;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class InvoiceCodes : Codes<Invoice>
    {
        public InvoiceCodes()
            : base("fak")
        { }

        /// <summary>
        /// Without a Customer, the name falls back to a fixed retail label and the tax number and
        /// addresses become empty strings. A missing invoice or related number yields null.
        /// data_wyst is taken from DateTime.Today when the values are built, not from the invoice,
        /// while data_sprz and data_wyd both repeat item.Date.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(Invoice item)
        {
            // netto is derived, so Total 123.00 with TotalVat 23.00 gives 100.00. sposob_zap_op
            // looks up PaymentFormId in Model.Global.PaymentForms and gives the default value when
            // no form matches. nr_umowy lists the distinct non-null contract numbers of the sales,
            // joined by a comma and a space: contracts A, A, null and B produce "A, B", and no
            // contracts produce an empty string.
            return new Dictionary<string, object>
            {
                { "numer", item.InvoiceNo?.ToFullString() },
                { "data_sprz", item.Date },
                { "data_wyst", DateTime.Today },
                { "data_wyd", item.Date },
                { "termin_zap", item.PaymentDate },
                { "sposob_zap", item.PaymentFormDesc },
                { "sposob_zap_op", Model.Global.PaymentForms.Where(x => x.Id == item.PaymentFormId).Select(x => x.Description).FirstOrDefault() },
                { "opis", item.Description },
                { "brutto", item.Total },
                { "netto", item.Total - item.TotalVat },
                { "vat", item.TotalVat },
                { "vat_st", item.TotalVatRateDesc },
                { "slownie", item.Total.Verbalize(true) },
                { "kli_nazwa", item.Customer?.Name ?? "(sprzedaż detaliczna)" },
                { "kli_nip", item.Customer?.Nip ?? "" },
                { "kli_adres", item.Customer?.Address.ToString() ?? "" },
                { "kli_adres_dl", item.Customer?.Address.AddressWithPostCode ?? "" },
                { "kli_adres_dl2", item.Customer?.Address.AddressWithPostCode2Lines ?? "" },
                { "typ", item.Settled ? "Należność" : "Do zapłaty" },
                { "numer_f", item.RelatedInvoiceNo?.ToFullString() },
                { "data_f", item.RelatedDate },
                { "nr_umowy", string.Join(", ", item.Sales.Where(x => x.ContractNo != null).Select(x => x.ContractNo.ToString()).Distinct()) }, 
                { "dostawa", item.DeliveryDesc },
            };
        }
    }

    public class InvoiceItemCodes : Codes<Sale>
    {
        public InvoiceItemCodes()
            : base("fakp")
        { }

        /// <summary>
        /// A missing Thing gives an empty description. Here nr_umowy is the raw ContractNo rather
        /// than a joined string as on the invoice header.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(Sale item)
        {
            return new Dictionary<string, object>
            {
                { "towar", item.Thing?.Description ?? "" },
                { "ile", item.QuantityDesc },
                { "cena", item.Amount },
                { "netto", item.NetValue },
                { "zysk", item.Profit },
                { "vat", item.Vat },
                { "vat_st", item.VatRateDesc },
                { "brutto", item.GrossValue },
                { "nr_umowy", item.ContractNo }
            };
        }
    }

    public class InvoiceViewCodes : Codes<InvoiceView>
    {
        public InvoiceViewCodes()
            : base("fa")
        { }

        /// <summary>
        /// numer keeps the raw number object and numer_dl its full string or null. numer2
        /// substitutes a fixed spaced-out label when InvoiceNo is null, so that entry is never
        /// null.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(InvoiceView item)
        {
            return new Dictionary<string, object>
            {
                { "data", item.Date },
                { "tresc", item.Description },
                { "numer", item.InvoiceNo },
                { "numer_dl", item.InvoiceNo?.ToFullString() },
                { "numer2", item.InvoiceNo != null ? item.InvoiceNo.ToFullString() : "Ł Ą C Z N I E:" },
                { "nabywca", item.Name },
                { "forma_platnosci", item.PaymentFormDesc },
                { "nr_paragonu", item.FiscalReceiptNo },
                { "nr_dok_koryg", item.ParentInvoiceNo },
                { "data_dok_koryg", item.ParentDate },
                { "nr_paragonu_koryg", item.ParentFiscalReceiptNo },
                { "powod_korekty", item.CorrectionReason },
                { "zysk_strata", item.ProfitLoss },
                { "zakup", item.Purchase },
                { "marza", item.Profit },
                { "sprzedaz", item.Sale },
                { "typ", item.TypeDesc },
                { "vat", item.Vat },
                { "marza_sprz", item.ProfitSale },
                { "marza_bru", item.ProfitGross },
                { "marza_net", item.ProfitNet },
                { "marza_vat", item.ProfitVat },
                { "sprzedaz_bru", item.SaleGross },
                { "sprzedaz_net", item.SaleNet },
                { "sprzedaz_vat", item.SaleVat },
                { "sprzedaz_odwr", item.SaleReverted },
            };
        }
    }
}
