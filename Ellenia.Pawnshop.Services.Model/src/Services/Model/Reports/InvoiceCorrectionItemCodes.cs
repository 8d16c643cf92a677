/*
 * Maps one sale line of a corrected invoice to named values, using the quantity, price, VAT and
 * values after correction rather than the original ones. A missing item object yields empty
 * strings for its three text entries instead of nulls.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Services.Model.Reports
{
    public class InvoiceCorrectionItemCodes : Codes<Sale>
    {
        public InvoiceCorrectionItemCodes() : base("fakkp")
        {

        }

        protected override IDictionary<string, object> GetCodes(Sale item)
        {
            return new Dictionary<string, object>
            {
                {"towar", item.Thing?.Description ?? ""},
                {"opis_dod", item.Thing?.MoreDescription ?? ""},
                {"identyfikator", item.Thing?.Identifier ?? ""},
                {"ile", item.QuantityAfterCorrectionDesc},
                {"cena", item.AmountAfterCorrection},
                {"vat", item.VatAfterCorrection},
                {"vat_st", item.VatRateDesc},
                {"brutto", item.GrossValueAfterCorrection},
                {"netto", item.NetValueAfterCorrection},
                {"nr_umowy", item.ContractNo}
            };
        }
    }
}
