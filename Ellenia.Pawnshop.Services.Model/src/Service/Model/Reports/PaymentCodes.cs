/*
 * Maps one Payment to the "wpl" values: gross, net and VAT amounts for charges, initial fee,
 * interest and fixed costs, the cost totals, the remaining balances and a verbal form of the gross
 * total. The VAT rate descriptions come from the injected Settings rather than from the payment.
 * Every payment formatted by one instance therefore shows the same rate texts, whatever rates the
 * payment itself carried.
 */
using System.Collections.Generic;

using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Core.Service.Model.Reports;

using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    /// <summary>
    /// Wpl codes
    /// </summary>
    public class PaymentCodes : Codes<Payment>
    {
        /// <summary>
        /// The source of the four VAT rate descriptions used for "opl_dod_st_vat", "manip_st_vat",
        /// "odsetki_st_vat" and "opl_win_st_vat".
        /// </summary>
        private readonly Settings _settings;

        /// <summary>
        /// Initializes a new instance of the <see cref="PaymentCodes"/> class.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public PaymentCodes(Settings settings)
            : base("wpl")
        {
            // Stored without a null check. Every GetCodes call reads four properties from it, so
            // it must be set.
            _settings = settings;
        }

        /// <summary>
        /// Gets the codes.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        protected override IDictionary<string, object> GetCodes(Payment item)
        {
            // All amounts are taken from the Payment as stored, and net plus VAT is not recomputed
            // or checked against the gross. "razem_slownie" applies Verbalize(true) to TotalGross.
            // "numer" is null when the payment has no number, rather than throwing.
            return new Dictionary<string, object>
                       {
                           { "data", item.Date },
                           { "opis", item.Description },
                           { "opl_dod", item.ChargesGross },
                           { "opl_dod_net", item.ChargesNet },
                           { "opl_dod_vat", item.ChargesVat },
                           { "opl_dod_st_vat", _settings.VatChargesDesc },
                           { "manip", item.InitialFeeGross },
                           { "manip_net", item.InitialFeeNet },
                           { "manip_vat", item.InitialFeeVat },
                           { "manip_st_vat", _settings.VatInitialFeeDesc },
                           { "odsetki", item.InterestGross },
                           { "odsetki_net", item.InterestNet },
                           { "odsetki_vat", item.InterestVat },
                           { "odsetki_st_vat", _settings.VatInterestDesc },
                           { "opl_win", item.FixedCostsGross },
                           { "opl_win_net", item.FixedCostsNet },
                           { "opl_win_vat", item.FixedCostsVat },
                           { "opl_win_st_vat", _settings.VatFixedCostsDesc },
                           { "oplaty_razem", item.TotalCosts },
                           { "oplaty_razem_net", item.TotalCostsNet },
                           { "oplaty_razem_vat", item.TotalCostsVat },
                           { "pozyczka", item.Loan },
                           { "numer", item.PaymentNo != null ? item.PaymentNo.ToFullString() : null },
                           { "razem_net", item.TotalNet },
                           { "razem_vat", item.TotalVat },
                           { "razem", item.TotalGross },
                           { "razem_slownie", item.TotalGross.Verbalize(true) },
                           { "pozostalo", item.AfterPayment },
                           { "pozostalo_poz", item.AfterPaymentLoan },
                           { "pozostalo_opl", item.AfterPaymentCosts }
                       };
        }
    }
}
