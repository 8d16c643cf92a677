/*
 * Turns one corrected invoice into a flat map of named values. Figures come from the invoice and
 * its customer, the payment-form description is looked up in the list given to the constructor,
 * and a settings flag decides which signature is used. Correction amounts are written as absolute
 * values, and their sign is carried by the operation and type texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model.Store;
using Settings = Ellenia.Pawnshop.Services.Model.Config.Settings;

namespace Ellenia.Pawnshop.Services.Model.Reports
{
    public class InvoiceCorrectionCodes : Codes<Invoice>
    {
        private readonly IList<PaymentForm> _paymentForms;
        private readonly Settings _settings;
        private readonly byte[] _signature;

        /// <summary>
        /// All three arguments are kept as given. The signature bytes serve as the fallback when a
        /// customer has no signature of its own.
        /// </summary>
        public InvoiceCorrectionCodes(Settings settings, IList<PaymentForm> paymentForms, byte[] signature) : base("fakk")
        {
            _settings = settings;
            _paymentForms = paymentForms;
            _signature = signature;
        }

        /// <summary>
        /// The issue date is DateTime.Today, so it changes with the day the map is built, while the
        /// sale and delivery dates are copied from the invoice. Net is Total minus TotalVat. With
        /// no customer, the name becomes a retail-sale text, the NIP and address entries become
        /// empty strings, and the NIP-or-PESEL entry stays null. A correction of -120 gives 120 as
        /// the amount and in words, plus the decrease text.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(Invoice item)
        {
            return new Dictionary<string, object>
            {
                {"numer", item.InvoiceNo?.ToFullString()},
                {"data_sprz", item.Date},
                {"data_wyst", DateTime.Today},
                {"data_wyd", item.Date},
                {"termin_zap", item.PaymentDate},
                {"sposob_zap", item.PaymentFormDesc},
                {"sposob_zap_op", _paymentForms.Where(x => x.Id == item.PaymentFormId).Select(x => x.Description).FirstOrDefault()},
                {"opis", item.Description},
                {"brutto", item.Total},
                {"netto", item.Total - item.TotalVat},
                {"vat", item.TotalVat},
                {"vat_st", "?"},
                {"kli_nazwa", item.Customer?.Name ?? "(sprzedaż detaliczna)"},
                {"kli_nip", item.Customer?.Nip ?? ""},
                {"kli_nip_pesel", item.Customer?.NipOrPesel},
                {"kli_adres", item.Customer?.Address.ToString() ?? ""},
                {"kli_adres_dl", item.Customer?.Address.AddressWithPostCode ?? ""},
                {"kli_adres_dl2", item.Customer?.Address.AddressWithPostCode2Lines ?? ""},
                {"kli_podpis", GetSignature(item.Customer)},
                {"korekta", Math.Abs(item.Correction)},
                {"korekta_vat", Math.Abs(item.CorrectionVat)},
                {"slownie", Math.Abs(item.Correction).Verbalize()},
                {"operacja", item.Correction >= 0 ? "Powiększenie" : "Pomniejszenie"},
                {"typ", InvoiceType(item.Settled, item.Correction)},
                {"nr_umowy", string.Join(", ", item.Sales.Where(x => x.ContractNo != null).Select(x => $"{x.ContractNo}").Distinct())}, 
                {"dostawa", item.DeliveryDesc},
                {"powod_korekty", item.CorrectionReason},
                {"mpp", item.SplitPayment ? "Mechanizm podzielonej płatności": null}
            };
        }

        /// <summary>
        /// Zero counts as an increase. The settled flag then picks between the settled and
        /// outstanding wording, giving four possible texts.
        /// </summary>
        private string InvoiceType(bool settlet, decimal correction)
        {
            if (correction >= 0)
                return settlet ? "Należność" : "Do zapłaty";
            return settlet ? "Zwrot" : "Do zwrotu";
        }

        /// <summary>
        /// Returns null while the signature pad setting is off. Otherwise it returns the customer's
        /// own signature, or the constructor's bytes when the customer or its signature is null.
        /// </summary>
        private byte[] GetSignature(Customer customer)
        {
            return _settings.SignaturePad ? customer?.Signature ?? _signature : null;
        }
    }
}
