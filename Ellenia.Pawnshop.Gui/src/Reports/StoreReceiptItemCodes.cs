/*
 * Turns one receipt line into named values under "przed". Descriptions, estimated, alienation and
 * sale prices come from the attached Thing. Quantity, issued amount and contract number come from
 * the line itself. Line totals multiply a per-unit value by item.Quantity, and a barcode is
 * produced only when the global setting allows it.
 */
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Gui.Barcode;
using Ellenia.Core.Gui.Reports;
using Ellenia.Pawnshop.Gui.Model;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class StoreReceiptItemCodes : Codes<StoreReceiptItem>
    {
        public StoreReceiptItemCodes()
            : base("przed")
        {
        }

        protected override IDictionary<string, object> GetCodes(StoreReceiptItem item)
        {
            // A missing Thing is replaced by a new empty one, so every thing.* read below works
            // and yields Thing's default values.
            var thing = item.Thing ?? new Thing();
            // Totals are per-unit value times quantity: AlienationValue 50 with Quantity 3 gives
            // "wartosc_zak" 150, and Amount 20 with Quantity 3 gives "wartosc_wyd" 60. "kategoria"
            // is null when no global category has the thing's Category id.
            var result = new Dictionary<string, object>
               {
                   { "opis", thing.Description },
                   { "ilosc", thing.QuantityDescription },
                   { "kwota", thing.EstimatedValue },
                   { "opis_kwota", $"{item.Description} o wartości {thing.EstimatedValue:c}" },
                   { "kwota_zak", thing.AlienationValue },
                   { "wartosc_zak", thing.AlienationValue*item.Quantity},
                   { "cena", thing.Price},
                   { "wartosc", thing.Price*item.Quantity},
                   { "opis_kwota_zak", $"{thing.Description} o wartości {thing.AlienationValue:c}" },
                   { "kategoria", Global.ThingCategories.Where(x => x.Id == thing.Category).Select(x => x.Description).FirstOrDefault() },
                   { "ilosc_wyd", Thing.GetQuantityDesc(thing.Unit, item.Quantity) },
                   { "kwota_wyd", item.Amount },
                   { "wartosc_wyd", item.Quantity * item.Amount },
                   { "nr_umowy", item.ContractNo?.ToFullString() },
                   { "barcode", GetBarcode(item.Id, thing.Barcode) }
               };

            return result;
        }

        /// <summary>
        /// Without a stored barcode, the text is "T" plus the line id padded to eight digits, so id
        /// 42 gives "T00000042". The chosen text is converted with Code128. Null is returned when
        /// BarCodeForThings is off.
        /// </summary>
        private string GetBarcode(int id, string barcode)
        {
            string value = string.IsNullOrEmpty(barcode)
                ? $"T{id:00000000}"
                : barcode;

            if (!Global.Settings.BarCodeForThings)
                return null;
            return BarcodeConverter.Code128.StringToBarcode(value);
        }
    }
}
