/*
 * Builds the named report values for one supplement from its own fields. The schema name and
 * document number are null when those parts are missing, and the amount is also given in words
 * through the Verbalize extension.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Services.Model.Reports
{
    public class SupplementCodes : Codes<Supplement>
    {
        public SupplementCodes()
            : base("przy")
        {
        }

        protected override IDictionary<string, object> GetCodes(Supplement item)
        {
            return new Dictionary<string, object>
            {
                {"data", item.Date},
                {"opis", item.Description},
                {"operacja", item.Operation},
                {"schemat", item.Schema?.Name},
                {"kwota", item.Amount},
                {"kwota_slownie", item.Amount.Verbalize(true)},
                {"nr_dokumentu", item.DocumentNo?.ToFullString()},
                {"tresc", item.RegDescription}
            };
        }
    }
}
