/*
 * Converts a PaymentView into the "spl" values. Unlike PaymentCodes, the VAT rates come from the
 * view item itself and print as whole-number percentages. The payment number is exposed twice,
 * once as the raw object and once as its full string.
 */
using System.Collections.Generic;

using Ellenia.Core.Service.Model.Reports;

using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    /// <summary>
    /// Spl Codes
    /// </summary>
    public class PaymentViewCodes : Codes<PaymentView>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PaymentViewCodes"/> class.
        /// </summary>
        public PaymentViewCodes()
            : base("spl")
        {
        }

        /// <summary>
        /// Gets the codes.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        protected override IDictionary<string, object> GetCodes(PaymentView item)
        {
            // The description line carries the contract number only when there is one. With a
            // contract it reads "<contract> - <customer>", relying on the contract number's
            // ToString; otherwise it is just the customer name.
            var text = item.ContractNo == null ? item.CustomerName : item.ContractNo + " - " + item.CustomerName;
            // Each rate uses the "0" format, so it is rounded to a whole number before "%" is
            // appended: 22.6 prints as "23%". When PaymentNo is null, "numer" and "numer_dl" are
            // both null. The totals "razem_opl", "razem_vat" and "razem" are copied from the view,
            // not summed here.
            return new Dictionary<string, object>
                       {
                           { "data", item.Date },
                           { "tresc", text },
                           { "forma_platnosci", item.PaymentFormDesc },
                           { "kli_nazwa", item.CustomerName },
                           { "kli_adres", item.CustomerAddress },
                           { "opl_dod", item.ChargesGross },
                           { "opl_dod_net", item.ChargesNet },
                           { "opl_dod_vat", item.ChargesVat },
                           { "opl_dod_st_vat", item.ChargesVatRate.ToString("0") + "%" },
                           { "manip", item.InitialFeeGross },
                           { "manip_net", item.InitialFeeNet },
                           { "manip_vat", item.InitialFeeVat },
                           { "manip_st_vat", item.InitialFeeVatRate.ToString("0") + "%" },
                           { "odsetki", item.InterestGross },
                           { "odsetki_net", item.InterestNet },
                           { "odsetki_vat", item.InterestVat },
                           { "odsetki_st_vat", item.InterestVatRate.ToString("0") + "%" },
                           { "opl_win", item.FixedCostsGross },
                           { "opl_win_net", item.FixedCostsNet },
                           { "opl_win_vat", item.FixedCostsVat },
                           { "opl_win_st_vat", item.FixedCostsVatRate.ToString("0") + "%" },
                           { "pozyczka", item.Loan },
                           { "numer", item.PaymentNo },
                           { "numer_dl", item.PaymentNo != null ? item.PaymentNo.ToFullString() : null },
                           { "razem_opl", item.TotalCosts },
                           { "razem_vat", item.TotalVat },
                           { "razem", item.Total }
                       };
        }
    }
}
