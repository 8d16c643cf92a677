/*
 * Builds the template values for one pawned Thing, registered with the Codes base under the prefix
 * "przed". GetCodes fills a dictionary of descriptions, prices, contract and customer data. It
 * relies on helpers for the unit-adjusted price, the category text looked up in the injected store
 * list, and the barcode. Barcode output depends on the injected Settings.
 */
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class ThingCodes : Codes<Thing>
    {
        /// <summary>
        /// Settings only decides whether GetBarcode returns an encoded barcode. The store list is
        /// searched to turn the item's category id into a description.
        /// </summary>
        private readonly Settings _settings;
        private readonly IList<ThingStore> _thingStores;

        public ThingCodes(Settings settings, IList<ThingStore> thingStores)
            : base("przed")
        {
            _settings = settings;
            _thingStores = thingStores;
        }

        /// <summary>
        /// A null AlienationValue yields null for the numeric alienation keys and "auto*" for
        /// cena_p and wartosc_p. A missing Contract or Customer yields null for the contract and
        /// client keys.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(Thing item)
        {
            // Splits the price into whole units and hundredths by truncation. For 12.345, the zl
            // part is (int?)12.345 = 12 and the gr part is (int?)(100 * 0.345) = 34. A null price
            // makes both formatted strings empty.
            int kg = 100;
            var price = GetPrice(item);
            return new Dictionary<string, object>()
            {
                { "opis", item.Description },
                { "opis25", item.ShortDesc(25) },
                { "opis30", item.ShortDesc(30) },
                { "opis40", item.ShortDesc(40) },
                { "opis_dod", item.MoreDescription },
                { "ilosc", item.QuantityDescription },
                { "kwota_s", price },
                { "kwota_s_zl", string.Format("{0}", (int?)price) },
                { "kwota_s_gr", string.Format("{0}", (int?)(kg * (price - (int?)price))) },
                { "kwota", item.EstimatedValue },
                { "opis_kwota", string.Format("{0} o wartości {1:c}", item.Description, item.EstimatedValue) },
                { "kwota_zak", item.AlienationValue },
                { "kwota_zak_zl", string.Format("{0}", (int?)item.AlienationValue) },
                { "wartosc_zak", item.AlienationValue * item.Quantity },
                { "cena", item.AlienationValue },
                { "wartosc", item.AlienationValue * item.Quantity },
                { "opis_kwota_zak", string.Format("{0} o wartości {1:c}", item.Description, item.AlienationValue) },
                { "kategoria", CategoryDesc(item) },
                { "cena_p", item.AlienationValue == null ? "auto*" : item.AlienationValue.Value.ToString("N2") },
                { "wartosc_p", item.AlienationValue == null ? "auto*" : (item.AlienationValue * item.Quantity).Value.ToString("N2") },
                { "umowa", item.Contract?.ContractNo?.ToFullString() },
                { "cena_netto", item.NetValue },
                { "warosc_netto", item.NetValueTotal },
                { "barcode", GetBarcode(item.Id, item.Barcode) },
                { "barcode_id", GetBarcodeId(item.Id, item.Barcode) },
                { "klient", item.Contract?.Customer?.Name },
                { "klient_skrot", item.Contract?.Customer?.CustomerCode() }
            };
        }

        /// <summary>
        /// With a unit set, Price is treated as per unit and multiplied by Quantity: 2.5 units at
        /// 4.00 gives 10.00. With Units.None, Price is returned unchanged, and a null Price stays
        /// null.
        /// </summary>
        private decimal? GetPrice(Thing item)
        {
            if (item.Unit != Units.None)
            {
                decimal quantity = item.Quantity;
                return quantity * item.Price;
            }

            return item.Price;
        }

        /// <summary>
        /// Returns null when no store matches IdStore or when no category has the item's Category
        /// id. If there are duplicates, the first match is used.
        /// </summary>
        private string CategoryDesc(Thing item)
        {
            var store = _thingStores.FirstOrDefault(x => x.Id == item.IdStore);
            if (store != null)
                return store.Categories.Where(x => x.Id == item.Category).Select(x => x.Description).FirstOrDefault();
            return null;
        }

        /// <summary>
        /// Returns null when BarCodeForThings is false. Otherwise it encodes the id from
        /// GetBarcodeId through ToCode128.
        /// </summary>
        private string GetBarcode(int id, string barcode)
        {
            string code = GetBarcodeId(id, barcode);
            if (_settings.BarCodeForThings == false)
                return null;
            return code.ToCode128();
        }

        /// <summary>
        /// A non-empty stored barcode is used as is. Otherwise the id is zero-padded to eight
        /// digits after "T", so id 42 gives T00000042.
        /// </summary>
        private string GetBarcodeId(int id, string barcode)
        {
            if (!string.IsNullOrEmpty(barcode))
                return barcode;
            return string.Format("T{0:00000000}", id);
        }
    }
}
