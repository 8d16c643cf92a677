/*
 * Copies one PreciousMetalsView into the "zlom" values, passing that name to the Codes base.
 * Nothing is computed: each key takes one property as it is.
 */
using System.Collections.Generic;

using Ellenia.Core.Service.Model.Reports;

using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    /// <summary>
    /// Zlom codes
    /// </summary>
    public class PreciousMetalsCodes : Codes<PreciousMetalsView>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PreciousMetalsCodes"/> class.
        /// </summary>
        public PreciousMetalsCodes()
            : base("zlom")
        {
        }

        /// <summary>
        /// Gets the codes.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        protected override IDictionary<string, object> GetCodes(PreciousMetalsView item)
        {
            // Measured and reference values are exported side by side: "proba" and "proba_ref" for
            // the trial, "ilosc" and "ilosc_ref" for the quantity descriptions. TotalValue, Value
            // and Price go to three separate keys.
            return new Dictionary<string, object>
                       {
                           { "opis", item.Description },
                           { "kategoria", item.CategoryDescription },
                           { "proba", item.Trial },
                           { "proba_ref", item.ReferenceTrial },
                           { "wartosc_nab", item.TotalValue },
                           { "kwota_nab", item.Value },
                           { "kwota_szac", item.Price },
                           { "ilosc", item.QuantityDescription },
                           { "ilosc_ref", item.ReferenceQuantityDescription },
                       };
        }
    }
}
