/*
 * Turns one Payment into a dictionary of receipt placeholder values under the "wpl" prefix. Each
 * cost component (extra charges, initial fee, interest, fixed costs, late payment fee) yields
 * gross, net and VAT amounts plus a rate description from VatDesc, followed by totals and the
 * balances left after payment. The payment form description is also looked up by id in the list
 * given to the constructor. A negative gross total is treated as an overpayment handed back to the
 * customer, which fills a confirmation sentence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Store;
using Ellenia.Core.Services.Model.Extensions;
using Settings = Ellenia.Pawnshop.Services.Model.Config.Settings;

namespace Ellenia.Pawnshop.Services.Model.Reports 
{    
    /// <summary>
    /// Payment receipt codes under the "wpl" prefix, with gross, net, VAT and VAT rate text for
    /// each cost component.
    /// </summary>
    public class PaymentCodes : Codes<Payment> 
    {
        private readonly Settings _settings;
        /// <summary>
        /// Searched linearly on every GetCodes call; when several forms share an id, the first one
        /// in list order supplies the description.
        /// </summary>
        private readonly IList<PaymentForm> _paymentForms;

        /// <summary>
        /// The list reference is kept rather than copied, so forms added to that list later are
        /// still found by the lookup.
        /// </summary>
        public PaymentCodes(Settings settings, IList<PaymentForm> paymentForms) : base("wpl")
        {
            _settings = settings;
            _paymentForms = paymentForms;
        }

        /// <summary>
        /// A new dictionary is built per payment. "numer" is null when PaymentNo is null. For a
        /// refund, for example TotalGross = -25, "razem" stays -25, "razem_abs" becomes 25 and
        /// "korekta_info" confirms receipt of 25 zł; any total of zero or more leaves
        /// "korekta_info" as an empty string.
        /// </summary>
        protected sealed override IDictionary<string, object> GetCodes(Payment item)
        {
            // The stored form description is used as well as a lookup by id; the lookup yields
            // null when no form matches.
            return new Dictionary<string, object>
            {
                {"data", item.Date},
                {"opis", item.Description},
                {"forma_platnosci", item.PaymentFormDesc},
                {"forma_platnosci_op", _paymentForms.Where(x => x.Id == item.PaymentFormId).Select(x => x.Description).FirstOrDefault() },
                                
                {"opl_dod", item.ChargesGross},
                {"opl_dod_net", item.ChargesNet},
                {"opl_dod_vat", item.ChargesVat},
                {"opl_dod_st_vat", item.ChargesVatRate.VatDesc()},
                
                {"manip", item.InitialFeeGross},
                {"manip_net", item.InitialFeeNet},
                {"manip_vat", item.InitialFeeVat},
                {"manip_st_vat", item.InitialFeeVatRate.VatDesc()},

                {"odsetki", item.InterestGross},
                {"odsetki_net", item.InterestNet},
                {"odsetki_vat", item.InterestVat},
                {"odsetki_st_vat", item.InterestVatRate.VatDesc()},

                {"opl_win", item.FixedCostsGross},
                {"opl_win_net", item.FixedCostsNet},
                {"opl_win_vat", item.FixedCostsVat},
                {"opl_win_st_vat", item.FixedCostsVatRate.VatDesc()},

                {"opl_po_term", item.LatePaymentFeeGross},
                {"opl_po_term_net", item.LatePaymentFeeNet},
                {"opl_po_term_vat", item.LatePaymentFeeVat},
                {"opl_po_term_st_vat", item.LatePaymentFeeVatRate.VatDesc()},

                {"oplaty_razem", item.TotalCosts},
                {"oplaty_razem_net", item.TotalCostsNet},
                {"oplaty_razem_vat", item.TotalCostsVat},
                
                {"pozyczka", item.Loan},
                {"numer", item.PaymentNo?.ToFullString()},
                {"razem_net", item.TotalNet},
                {"razem_vat", item.TotalVat},
                {"razem", item.TotalGross},
                {"razem_abs", Math.Abs(item.TotalGross)},
                {"razem_slownie", item.TotalGross.Verbalize()},
                {"pozostalo", item.AfterPayment },
                {"pozostalo_poz", item.AfterPaymentLoan },
                {"pozostalo_opl", item.AfterPaymentCosts },

                {"korekta_info", item.TotalGross < 0 ? $"Potwierdzam odbiór nadpłaty z tytułu rozliczenia pożyczki w wysokości {Math.Abs(item.TotalGross)} zł." : ""}
            };
        }
    }
}
