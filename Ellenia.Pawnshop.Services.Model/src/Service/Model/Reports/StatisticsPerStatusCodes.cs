/*
 * Maps a string-to-int pair, a criterion text and its count, to two keys for the "stat" Codes
 * base, so dictionary entries can be fed in directly.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class StatisticsPerStatusCodes : Codes<KeyValuePair<string, int>>
    {
        public StatisticsPerStatusCodes()
            : base("stat")
        {
        }

        protected override IDictionary<string, object> GetCodes(KeyValuePair<string, int> item)
        {
            return new Dictionary<string, object>
            {
                { "kryterium", item.Key },
                { "ilosc", item.Value }
            };
        }
    }
}
