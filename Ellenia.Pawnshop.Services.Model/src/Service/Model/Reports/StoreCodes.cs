/*
 * Maps a StoreView stock row to a dictionary for the "mag" Codes base, and turns its numeric
 * status into a description through the Thing.Statuses table stored in the constructor.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class StoreCodes : Codes<StoreView>
    {
        private readonly IDictionary<int, string> _statuses;

        public StoreCodes()
            : base("mag")
        {
            // The status table is held from construction. A status code absent from it yields a
            // null status entry rather than an exception.
            _statuses = Thing.Statuses;
        }

        protected override IDictionary<string, object> GetCodes(StoreView item)
        {
            return new Dictionary<string, object>
            {
                { "opis", item.Description },
                { "kwota_szac", item.Price },
                { "kwota_nab", item.Value },
                { "ilosc", item.QuantityDescription },
                { "wartosc_nab", item.TotalValue },
                { "status", _statuses.ContainsKey(item.Status) ? _statuses[item.Status] : null },
                { "nr_umowy", item.ContractNo },
                { "nr_umowy_dl", item.ContractNo?.ToFullString() },
                { "kategoria", item.CategoryDescription },
                { "data", item.InDate }
            };
        }
    }
}
