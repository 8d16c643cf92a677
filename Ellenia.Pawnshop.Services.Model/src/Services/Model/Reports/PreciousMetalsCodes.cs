/*
 * Maps a PreciousMetalsView to named values under the "zlom" prefix. Each item's assay and
 * quantity are given next to their reference counterparts.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;

namespace Ellenia.Pawnshop.Services.Model.Reports 
{    
    public class PreciousMetalsCodes : Codes<PreciousMetalsView> 
    {
        public PreciousMetalsCodes() : base("zlom")
        {
        }

        protected sealed override IDictionary<string, object> GetCodes(PreciousMetalsView item)
        {
            // Quantities are passed as the view's description strings, while the value, amount and
            // price entries stay unformatted.
            return new Dictionary<string, object>
            {
                {"opis", item.Description},
                {"kategoria", item.CategoryDescription},
                {"proba", item.Trial},
                {"proba_ref", item.ReferenceTrial},
                {"wartosc_nab", item.TotalValue},
                {"kwota_nab", item.Value},
                {"kwota_szac", item.Price},
                {"ilosc", item.QuantityDescription},
                {"ilosc_ref", item.ReferenceQuantityDescription}
            };
        }
    }
}
