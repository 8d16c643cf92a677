/*
 * Turns a store receipt item into a dictionary of named values for report templates through the
 * GetCodes override of the Codes base class. Most values come from the receipt's thing.
 * Quantity-based values combine the thing's prices with the receipt item's own quantity and
 * amount. The category, mark and parameter lists passed in are searched to turn ids into
 * descriptions. Barcode values are produced only when the settings enable barcodes for things.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Settings = Ellenia.Pawnshop.Services.Model.Config.Settings;

namespace Ellenia.Pawnshop.Services.Model.Reports
{
    public class StoreReceiptItemCodes : Codes<StoreReceiptItem>
    {
        private readonly Settings _settings;
        private readonly IList<ThingCategory> _thingCategories;
        private readonly IList<ThingMark> _thingMarks;
        private readonly IList<ThingParameter> _thingParameters;

        public StoreReceiptItemCodes(
            Settings settings,
            IList<ThingCategory> thingCategories,
            IList<ThingMark> thingMarks,
            IList<ThingParameter> thingParameters)
            : base("przed")
        {
            _settings = settings;
            _thingCategories = thingCategories;
            _thingMarks = thingMarks;
            _thingParameters = thingParameters;
        }

        protected override IDictionary<string, object> GetCodes(StoreReceiptItem item)
        {
            // A receipt item without a thing is read from a new empty Thing, so every key is still
            // present and nothing null is dereferenced.
            var thing = item.Thing ?? new Thing();

            // "opis_kwota" pairs the receipt item's description with the thing's estimated value,
            // while "opis_kwota_zak" uses the thing's own description. "kwota_zak_zl" drops the
            // fraction by casting, so 12.99 becomes "12". "ilosc" is the thing's own quantity
            // text, and "ilosc_wyd" formats the receipt item's quantity in the thing's unit. The
            // category is the first one in the list with a matching id, or null.
            return new Dictionary<string, object>
            {
                {"opis", thing.Description},
                {"opis25", thing.ShortDesc(25)},
                {"opis30", thing.ShortDesc(30)},
                {"opis40", thing.ShortDesc(40)},
                {"opis_dod", thing.MoreDescription},
                {"opis_dod25", thing.ShortMoreDesc(25)},
                {"opis_dod30", thing.ShortMoreDesc(30)},
                {"opis_dod40", thing.ShortMoreDesc(40)},
                {"identyfikator", thing.Identifier},
                {"ilosc", thing.QuantityDescription},
                {"kwota", thing.EstimatedValue},
                {"opis_kwota", $"{item.Description} o wartości {thing.EstimatedValue:c}"},
                {"kwota_zak", thing.AlienationValue},
                {"kwota_zak_zl", $"{(int?)thing.AlienationValue}"},
                {"wartosc_zak", thing.AlienationValue * item.Quantity},
                {"cena", thing.Price},
                {"wartosc", thing.Price * item.Quantity},
                {"opis_kwota_zak", $"{thing.Description} o wartości {thing.AlienationValue:c}"},
                {"kategoria", _thingCategories.Where(x => x.Id == thing.Category).Select(x => x.Description).FirstOrDefault()},
                {"ilosc_wyd", Thing.GetQuantityDesc(thing.Unit, item.Quantity)},
                {"kwota_wyd", item.Amount},
                {"wartosc_wyd", item.Quantity * item.Amount},
                {"nr_umowy", item.ContractNo?.ToFullString()},
                {"barcode", GetBarcode(thing.BarcodeId)},
                {"qrcode", GetQrcode(thing.BarcodeId)},
                {"barcode_id", thing.BarcodeId},
                {"dod_oznacz", GetThingMark(thing)},
                {"parametry", GetParameters(thing)}
            };
        }

        private string GetThingMark(Thing item)
        {
            // A mark must match both the thing's mark id and its store, so the same id in another
            // store is not used; a missing mark gives null.
            if (item.IdMark != null)
            {
                return _thingMarks.FirstOrDefault(x => x.Id == item.IdMark && x.IdStore == item.IdStore)?.Description;
            }
            return null;
        }

        /// <summary>
        /// Matching compares whole numeric ids taken from the parameter text, so an id of 1 does
        /// not match a stored "12"; every parameter whose id appears is listed.
        /// </summary>
        private string GetParameters(Thing item)
        {
            if (string.IsNullOrEmpty(item.Parameters))
            {
                return null;
            }
            // Text before the first digit yields an empty first element, which never equals an id;
            // descriptions follow the order of the parameter list, and a null description becomes
            // an empty entry.
            var ids = Regex.Split(item.Parameters, @"\D+");
            return Join(", ", _thingParameters.Where(x => ids.Contains($"{x.Id}")).Select(x => x.Description ?? "").ToArray());
        }

        private string GetBarcode(string barcode)
        {
            // With barcodes disabled both barcode values are null, while "barcode_id" is still
            // filled.
            if (!_settings.BarCodeForThings)
            {
                return null;
            }

            return barcode.ToCode128();
        }

        private string GetQrcode(string barcode)
        {
            if (!_settings.BarCodeForThings)
            {
                return null;
            }

            return barcode;
        }
    }
}
