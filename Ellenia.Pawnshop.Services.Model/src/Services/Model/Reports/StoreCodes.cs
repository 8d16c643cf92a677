/*
 * Maps a StoreView item to template values for a store inventory, resolving three lookups. The
 * numeric status becomes text via Thing.Statuses, the mark id becomes a description from the
 * supplied mark list, and the encoded parameter ids become a joined list of parameter
 * descriptions. The mark and parameter lists are supplied at construction and reused for every
 * item, so they must cover the items being mapped.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Contracts;
using System.Linq;

namespace Ellenia.Pawnshop.Services.Model.Reports
{
    public class StoreCodes : Codes<StoreView>
    {
        private readonly IDictionary<int, string> _statuses;
        private readonly IList<ThingMark> _thingMarks;
        private readonly IList<ThingParameter> _thingParameters;

        public StoreCodes(IList<ThingMark> thingMarks, IList<ThingParameter> thingParameters) : base("mag")
        {
            // Holds the Thing.Statuses reference read at construction. A status with no entry maps
            // to null rather than throwing a KeyNotFoundException.
            this._statuses = Thing.Statuses;
            this._thingMarks = thingMarks;
            this._thingParameters = thingParameters;
        }

        protected override IDictionary<string, object> GetCodes(StoreView item)
        {
            var dict = new Dictionary<string, object>()
                {
                    { "opis", item.Description },
                    { "opis_dod", item.MoreDescription },
                    { "identyfikator", item.Identifier },
                    { "kwota_szac", item.Price },
                    { "kwota_nab", item.Value },
                    { "ilosc", item.QuantityDescription },
                    { "wartosc_nab", item.TotalValue },
                    { "status", this._statuses.ContainsKey(item.Status) ? this._statuses[item.Status] : null },
                    { "nr_umowy", item.ContractNo },
                    { "nr_umowy_dl", item.ContractNo?.ToFullString() },
                    { "kategoria", item.CategoryDescription },
                    { "data", item.InDate},
                    { "dod_oznacz", this.GetThingMark(item) },
                    { "parametry", this.GetParameters(item) }
                };
            return dict;
        }

        /// <summary>
        /// An IdMark of zero or below means no mark and gives null. A match needs both the mark id
        /// and the item's store id, so a mark with the same id registered for another store is not
        /// used.
        /// </summary>
        private string GetThingMark(StoreView item)
        {
            if (item.IdMark > 0)
                return this._thingMarks.FirstOrDefault(x => x.Id == item.IdMark && x.IdStore == item.IdStore)?.Description;
            return null;
        }

        /// <summary>
        /// Parameters is read as a semicolon-delimited id string. A parameter is included only when
        /// ;id; appears in it, so ";3;7;" selects ids 3 and 7 and does not pick up id 13.
        /// </summary>
        private string GetParameters(StoreView item)
        {
            if (string.IsNullOrEmpty(item.Parameters))
            {
                return null;
            }

            // The result follows the order of the supplied parameter list, not the order in the
            // string. A null description contributes an empty string, and all pieces go to Join
            // with a comma-space separator.
            return this.Join(", ",
                             this._thingParameters.Where(x => item.Parameters.Contains($";{x.Id};"))
                                 .Select(x => x.Description ?? "").ToArray());
        }
    }
}
