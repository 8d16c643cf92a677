/*
 * Maps one text-and-count pair to template values for a per-status count table.
 */
namespace Ellenia.Pawnshop.Services.Model.Reports
{
    using System.Collections.Generic;

    using Ellenia.Core.Service.Model.Reports;

    public class StatisticsPerStatusCodes : Codes<KeyValuePair<string, int>>
    {
        public StatisticsPerStatusCodes() : base("stat")
        { }

        /// <summary>
        /// The pair's key goes to kryterium and its integer count to ilosc; a null key is passed
        /// through as null.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(KeyValuePair<string, int> item)
        {
            var dict = new Dictionary<string, object>
                {
                    { "kryterium", item.Key },
                    { "ilosc", item.Value }
                };
            return dict;
        }
    }
}
