/*
 * Builds the template values for one Supplement, registered with the Codes base under the prefix
 * "przy". The GetCodes override copies the supplement's fields under fixed keys, adding the amount
 * passed through Verbalize(true).
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class SupplementCodes : Codes<Supplement>
    {
        public SupplementCodes()
            : base("przy")
        {
        }
        
        /// <summary>
        /// A null Schema or DocumentNo stores null under its key instead of throwing, through the
        /// null-conditional operators.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(Supplement item)
        {
            return new Dictionary<string, object>()
            {
                { "data", item.Date },
                { "opis", item.Description },
                { "operacja", item.Operation },
                { "schemat", item.Schema?.Name },
                { "kwota", item.Amount },
                { "kwota_slownie", item.Amount.Verbalize(true) },
                { "nr_dokumentu", item.DocumentNo?.ToFullString() },
                { "tresc", item.RegDescription }
            };
        }
    }
}
