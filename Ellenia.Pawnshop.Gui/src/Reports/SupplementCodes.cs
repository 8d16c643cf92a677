/*
 * Maps one Supplement to named report values for the Codes base class, giving its amount both as a
 * number and as Verbalize text.
 */
using System.Collections.Generic;

using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Gui;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Gui.Model;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class SupplementCodes : Codes<Supplement>
    {
        public SupplementCodes()
            : base("przy")
        { }

        protected override IDictionary<string, object> GetCodes(Supplement item)
        {
            // A missing Schema or DocumentNo leaves schemat or nr_dokumentu null instead of
            // throwing.
            return new Dictionary<string, object>
            {
                { "data", item.Date },
                { "opis", item.Description },
                { "operacja", item.Operation },
                { "schemat", item.Schema?.Name },
                { "kwota", item.Amount },
                { "kwota_slownie", item.Amount.Verbalize(true) },
                { "nr_dokumentu", item.DocumentNo?.ToFullString() },
                { "tresc", item.RegDescription },
            };
        }
    }
}
