/*
 * Builds the named values for printing an invoice correction and its corrected lines. The header
 * follows the sales invoice mapping for dates, payment form, totals and customer, but reports the
 * correction as a size plus a direction. The amounts pass through Math.Abs, the operacja and typ
 * entries carry the sign, and InvoiceType picks the typ label from the settled flag and the sign.
 * InvoiceCorrectionItemCodes maps each Sale by its after-correction quantity, price, VAT and
 * values.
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
    public class InvoiceCorrectionCodes : Codes<Invoice>
    {
        public InvoiceCorrectionCodes()
            : base("fakk")
        { }

        protected override IDictionary<string, object> GetCodes(Invoice item)
        {
            // Example: Correction -50 with CorrectionVat -9.35 gives korekta 50, korekta_vat 9.35,
            // the Verbalize text of 50 and the "Pomniejszenie" label. typ then depends only on
            // Settled. A correction of zero counts as "Powiększenie".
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
                { "kli_nazwa", item.Customer?.Name ?? "(sprzedaż detaliczna)" },
                { "kli_nip", item.Customer?.Nip ?? "" },
                { "kli_adres", item.Customer?.Address.ToString() ?? "" },
                { "kli_adres_dl", item.Customer?.Address.AddressWithPostCode ?? "" },
                { "kli_adres_dl2", item.Customer?.Address.AddressWithPostCode2Lines ?? "" },
                { "korekta", Math.Abs(item.Correction) },
                { "korekta_vat", Math.Abs(item.CorrectionVat) },
                { "slownie", Math.Abs(item.Correction).Verbalize(true) },
                { "operacja", item.Correction >= 0 ? "Powiększenie" : "Pomniejszenie" },
                { "typ", InvoiceType(item.Settled, item.Correction) },
                { "nr_umowy", string.Join(", ", item.Sales.Where(x => x.ContractNo != null).Select(x => x.ContractNo.ToString()).Distinct()) }, 
                { "dostawa", item.DeliveryDesc },
                { "powod_korekty", item.CorrectionReason },
            };
        }

        /// <summary>
        /// Returns one of four fixed labels. For a correction of zero or more, it gives "Do
        /// zapłaty" when not settled and "Należność" when settled, the same pair the sales invoice
        /// uses for typ. For a negative correction, it gives "Do zwrotu" when not settled and
        /// "Zwrot" when settled.
        /// </summary>
        private string InvoiceType(bool settlet, decimal correction)
        {
            if (correction >= 0)
            {
                if(!settlet)
                    return "Do zapłaty";
                return "Należność";
            }
            else
            {
                if(!settlet)
                    return "Do zwrotu";
                return "Zwrot";
            }
        }
    }

    public class InvoiceCorrectionItemCodes : Codes<Sale>
    {
        public InvoiceCorrectionItemCodes()
            : base("fakkp")
        { }

        protected override IDictionary<string, object> GetCodes(Sale item)
        {
            return new Dictionary<string, object>
            {
                { "towar", item.Thing != null ? item.Thing.Description : "" },
                { "ile", item.QuantityAfterCorrectionDesc },
                { "cena", item.AmountAfterCorrection },
                { "vat", item.VatAfterCorrection },
                { "vat_st", item.VatRateDesc },
                { "brutto", item.GrossValueAfterCorrection },
                { "netto", item.NetValueAfterCorrection },
                { "nr_umowy", item.ContractNo }
            };
        }
    }
}
