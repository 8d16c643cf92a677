/*
 * Maps one PreciousMetalsView line to template values under the "zlom" prefix. It covers
 * description, category, trial, purchase total and amount, price, and quantity description.
 */
using System.Collections.Generic;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Core.Gui.Reports;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class PreciousMetalsCodes : Codes<PreciousMetalsView>
    {
        public PreciousMetalsCodes()
            : base("zlom")
        {
        }

        protected override IDictionary<string, object> GetCodes(PreciousMetalsView item)
        {
            return new Dictionary<string, object> {
                { "opis", item.Description },
                { "kategoria", item.CategoryDescription },
                { "proba", item.Trial },
                { "proba_ref", item.ReferenceTrial },
                { "wartosc_nab", item.TotalValue },
                { "kwota_nab", item.Value },
                { "kwota_szac", item.Price },
                { "ilosc", item.QuantityDescription },
                { "ilosc_ref", item.ReferenceQuantityDescription }
            };
        }
    }
}
