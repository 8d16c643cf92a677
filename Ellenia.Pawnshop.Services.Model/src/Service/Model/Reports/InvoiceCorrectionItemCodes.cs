/*
 * Maps one Sale line to the values printed for an invoice correction item, passing "fakkp" to the
 * Codes base constructor. The quantity text, price, VAT and gross and net values are the
 * after-correction figures, read straight from the Sale.
 */
using System.Collections.Generic;

using Ellenia.Core.Service.Model.Reports;

using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    /// <summary>
    /// Fakkm Codes
    /// </summary>
    public class InvoiceCorrectionItemCodes : Codes<Sale>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvoiceCorrectionItemCodes"/> class.
        /// </summary>
        public InvoiceCorrectionItemCodes()
            : base("fakkp")
        {
        }

        /// <summary>
        /// Gets the codes.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        protected override IDictionary<string, object> GetCodes(Sale item)
        {
            // A Sale without a Thing still gets a "towar" entry, as an empty string, so every item
            // produces the same set of keys.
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
