/*
 * Maps a PaymentView to named values for a payment document, with "spl" as the default prefix.
 * Each cost group has gross, net, VAT amount and VAT rate entries; the groups are additional
 * charges, initial fee, interest, fixed costs and late-payment fee. The rate is turned into text
 * through the VatDesc extension. Totals, loan and payment number are copied from the view.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Core.Services.Model.Extensions;

namespace Ellenia.Pawnshop.Services.Model.Reports 
{    
    public class PaymentViewCodes : Codes<PaymentView> 
    {
        /// <summary>
        /// Passes a caller-chosen prefix to the base in place of "spl", keeping the same set of
        /// keys.
        /// </summary>
        public PaymentViewCodes(string prefix) : base(prefix)
        {
        }

        public PaymentViewCodes() : base("spl")
        {
        }

        protected sealed override IDictionary<string, object> GetCodes(PaymentView item)
        {
            // With no contract, tresc is just the customer name. Otherwise the contract number's
            // ToString is joined to the name with " - ", giving "<number> - <name>". nr_umowy_dl
            // uses ToFullString instead.
            var nazwa = item.ContractNo == null ? item.CustomerName : $"{item.ContractNo} - {item.CustomerName}";

            // numer_dl and nr_umowy_dl are null when their number objects are null, because of the
            // null-conditional calls.
            return new Dictionary<string, object>
            {
                {"data", item.Date},
                {"nr_umowy", item.ContractNo},
                {"nr_umowy_dl", item.ContractNo?.ToFullString()},
                {"tresc", nazwa},
                {"forma_platnosci", item.PaymentFormDesc},
                {"kli_nazwa", item.CustomerName},
                {"kli_adres", item.CustomerAddress},
                                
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

                {"po_term", item.LatePaymentFeeGross},
                {"po_term_net", item.LatePaymentFeeNet},
                {"po_term_vat", item.LatePaymentFeeVat},
                {"po_term_st_vat", item.LatePaymentFeeVatRate.VatDesc()},

                {"pozyczka", item.Loan},
                {"numer", item.PaymentNo},
                {"numer_dl", item.PaymentNo?.ToFullString()},

                {"razem_opl", item.TotalCosts},
                {"razem_vat", item.TotalVat},
                {"razem", item.Total},
            };
        }
    }
}
