/*
 * Maps one line of a store receipt to a dictionary for the "przed" Codes base, combining the
 * line's quantity and amount with its linked Thing. Unit estimated, acquisition and sale prices
 * come from the Thing and are multiplied by the line quantity for totals. The category description
 * is looked up in the list passed to the constructor, with null when no category matches. A
 * barcode is produced only when the settings enable it for things.
 */
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class StoreReceiptItemCodes : Codes<StoreReceiptItem>
    {
        private readonly Settings _settings;
        private readonly IList<ThingCategory> _thingCategories;

        public StoreReceiptItemCodes(Settings settings, IList<ThingCategory> thingCategories)
            : base("przed")
        {
            _settings = settings;
            _thingCategories = thingCategories;
        }

        protected override IDictionary<string, object> GetCodes(StoreReceiptItem item)
        {
            // A missing Thing is replaced by an empty one, so Thing-based keys read defaults
            // instead of throwing. Totals multiply unit values by quantity; e.g. price 50 and
            // quantity 3 give 150. The description-with-value strings use the current culture's
            // currency format.
            var thing = item.Thing ?? new Thing();
            return new Dictionary<string, object>
            {
                { "opis", thing.Description },
                { "ilosc", thing.QuantityDescription },
                { "kwota", thing.EstimatedValue },
                { "opis_kwota", string.Format("{0} o wartości {1:c}", item.Description, thing.EstimatedValue) },
                { "kwota_zak", thing.AlienationValue },
                { "wartosc_zak", thing.AlienationValue * item.Quantity },
                { "cena", thing.Price },
                { "wartosc", thing.Price * item.Quantity },
                { "opis_kwota_zak", string.Format("{0} o wartości {1:c}", thing.Description, thing.AlienationValue) },
                {
                    "kategoria",
                    _thingCategories.Where(x => x.Id == thing.Category).Select(x => x.Description).FirstOrDefault()
                },
                { "ilosc_wyd", Thing.GetQuantityDesc(thing.Unit, item.Quantity) },
                { "kwota_wyd", item.Amount },
                { "wartosc_wyd", item.Quantity * item.Amount },
                { "nr_umowy", item.ContractNo?.ToFullString() },
                { "barcode", GetBarcode(item.Id, thing.Barcode) }
            };
        }

        /// <summary>
        /// Uses the thing's own barcode when present, otherwise "T" followed by the receipt line id
        /// padded to eight digits (id 42 gives T00000042). The result is Code128-encoded, or null
        /// when barcodes for things are off.
        /// </summary>
        private string GetBarcode(int id, string barcode)
        {
            var code = string.IsNullOrEmpty(barcode) ? $"T{id:00000000}" : barcode;
            return _settings.BarCodeForThings ? code.ToCode128() : null;
        }
    }
}
