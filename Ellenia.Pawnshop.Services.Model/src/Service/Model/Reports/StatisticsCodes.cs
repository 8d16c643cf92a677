/*
 * Maps a Statisticts row for the "stat" Codes base. The description goes under the date key,
 * followed by two groups of count, amount, costs and total, taken from the numbered-1 and
 * numbered-2 properties. Nothing is summed here; the totals come from the row.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class StatisticsCodes : Codes<Statisticts>
    {
        public StatisticsCodes()
            : base("stat")
        {
        }

        protected override IDictionary<string, object> GetCodes(Statisticts item)
        {
            return new Dictionary<string, object>
            {
                { "data", item.Description },
                { "ile_poz", item.Count1 },
                { "kwota_poz", item.Amount1 },
                { "kwota_opl", item.Costs1 },
                { "kwota_poz_opl", item.Total1 },
                { "ile_splat", item.Count2 },
                { "kwota_splat_poz", item.Amount2 },
                { "kwota_splat_opl", item.Costs2 },
                { "kwota_splat", item.Total2 }
            };
        }
    }
}
