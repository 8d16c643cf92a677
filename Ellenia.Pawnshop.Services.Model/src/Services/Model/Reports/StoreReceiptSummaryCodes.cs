/*
 * Builds the named report values for one store receipt summary. Its quantities, values and prices
 * are passed through unchanged. Its category id is resolved to the description of the first
 * category with that id, or to null when none matches.
 */
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Services.Model.Reports
{
    public class StoreReceiptSummaryCodes : Codes<StoreReceiptSummary>
    {
        private readonly IList<ThingCategory> _thingCategories;

        public StoreReceiptSummaryCodes(IList<ThingCategory> thingCategories)
            : base("dmags")
        {
            _thingCategories = thingCategories;
        }

        protected override IDictionary<string, object> GetCodes(StoreReceiptSummary item)
        {
            return new Dictionary<string, object>
            {
                {"kategoria", _thingCategories.Where(x => x.Id == item.Category).Select(x => x.Description).FirstOrDefault()},
                {"ilosc_wyd", item.QuantityDescription},
                {"wartosc_wyd", item.Value},
                {"sr_cena_wyd", item.Price},
                {"ilosc_zak", item.AlienationQuantityDescription},
                {"wartosc_zak", item.AlienationValue},
                {"sr_cena_zak", item.AlienationPrice}
            };
        }
    }
}
