/*
 * Turns a thing into a dictionary of named values for report templates through the GetCodes
 * override of the Codes base class. Its own values cover descriptions, prices, contract and
 * customer data, barcodes, marks, parameters and the picture body. Five values are added for each
 * of its three auction slots under numbered keys. The settings, store, mark, parameter and auction
 * lists given to the constructor are used to turn ids into descriptions and to switch barcodes on
 * or off.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Store;
using Settings = Ellenia.Pawnshop.Services.Model.Config.Settings;

namespace Ellenia.Pawnshop.Services.Model.Reports
{
    public class ThingCodes : Codes<Thing>
    {
        private readonly Settings _settings;
        private readonly IList<ThingStore> _thingStores;
        private readonly IList<ThingMark> _thingMarks;
        private readonly IList<ThingParameter> _thingParameters;

        public ThingCodes(
            Settings settings, 
            IList<ThingStore> thingStores, 
            IList<ThingMark> thingMarks, 
            IList<ThingParameter> thingParameters, IList<Auction> auctions)
            : base("przed")
        {
            _settings = settings;
            _thingStores = thingStores;
            _thingMarks = thingMarks;
            _thingParameters = thingParameters;
            _auctions = auctions;
        }

        private readonly IList<Auction> _auctions;

        protected override IDictionary<string, object> GetCodes(Thing item)
        {
            // Used to turn the fractional part of the price into two-digit cents: 12.345 gives 12,
            // then 0.345 × 100 = 34.5, which truncates to "34", while 12.05 gives "05"; a null
            // price gives empty strings.
            var cash = 100;
            var price = GetPrice(item);
            // Unlike the receipt codes, "cena" and "wartosc" use the alienation value rather than
            // the price. "cena_p" and "wartosc_p" show "auto*" when no alienation value is set,
            // and otherwise format it with two decimals in the current culture.
            var dictionary = new Dictionary<string, object>
            {
                {"opis", item.Description},
                {"opis25", item.ShortDesc(25)},
                {"opis30", item.ShortDesc(30)},
                {"opis40", item.ShortDesc(40)},
                {"opis_dod", item.MoreDescription},
                {"identyfikator", item.Identifier},
                {"opis_dod25", item.ShortMoreDesc(25)},
                {"opis_dod30", item.ShortMoreDesc(30)},
                {"opis_dod40", item.ShortMoreDesc(40)},
                {"ilosc", item.QuantityDescription},
                {"kwota_s", price},
                {"kwota_s_zl", $"{(int?)price}"},
                {"kwota_s_gr", $"{(int?)(cash * (price - (int?)price)):00}"},
                {"kwota", item.EstimatedValue},
                {"opis_kwota", $"{item.Description} o wartości {item.EstimatedValue:c}"},
                {"kwota_zak", item.AlienationValue},
                {"kwota_zak_zl", $"{(int?)item.AlienationValue}"},
                {"wartosc_zak", item.AlienationValue * item.Quantity},
                {"cena", item.AlienationValue},
                {"wartosc", item.AlienationValue * item.Quantity},
                {"opis_kwota_zak", $"{item.Description} o wartości {item.AlienationValue:c}"},
                {"kategoria", CategoryDesc(item)},
                {"cena_p", item.AlienationValue == null ? "auto*" : item.AlienationValue.Value.ToString("N2")},
                {"wartosc_p", item.AlienationValue == null ? "auto*" : (item.AlienationValue * item.Quantity)?.ToString("N2")},
                {"umowa", item.Contract?.ContractNo?.ToFullString()},
                {"cena_netto", item.NetValue},
                {"warosc_netto", item.NetValueTotal},
                {"barcode", GetBarcode(item.BarcodeId)},
                {"qrcode", GetQrcode(item.BarcodeId)},
                {"barcode_id", item.BarcodeId},
                {"klient", item.Contract?.Customer?.Name},
                {"klient_skrot", item.Contract?.Customer?.CustomerCode()},
                {"dod_oznacz", GetThingMark(item)},
                {"parametry", GetParameters(item)},
                {"zdjecie", item.Picture?.Body}
            };

            // ToDictionary throws on a repeated key, so auction keys must stay distinct from the
            // base keys and from each other; the slot number in each key keeps the three slots
            // apart.
            var codes = dictionary
                .Concat(GetAuctionCodes(item.Auction1, 1))
                .Concat(GetAuctionCodes(item.Auction2, 2))
                .Concat(GetAuctionCodes(item.Auction3, 3))
                .ToDictionary(k => k.Key, v => v.Value);

            return codes;
        }

        /// <summary>
        /// A missing auction slot still adds all five keys, each with a null value.
        /// </summary>
        private IDictionary<string, object> GetAuctionCodes(ThingAuction item, int no)
        {
            return new Dictionary<string, object>
            {
                {$"aukcja{no}_miejsce", GetActions(item?.Auctions)},
                {$"aukcja{no}_id", item?.Identifiers},
                {$"aukcja{no}_data_rozp", item?.StartDate},
                {$"aukcja{no}_data_zak", item?.EndDate},
                {$"aukcja{no}_cena_wyw", item?.StartingPrice}
            };
        }

        private string GetActions(string auctions)
        {
            if (string.IsNullOrEmpty(auctions))
            {
                return null;
            }

            // Ids are split on ';' and matched exactly against each auction id's text, so " 2"
            // with a space, or an unknown id, is dropped; descriptions follow the order of the ids
            // and repeat for repeated ids.
            return string.Join(", ", auctions.Split(';').Join(_auctions, k => k, v => v.Id.ToString(), (k, v) => v.Description));
        }

        private decimal? GetPrice(Thing item)
        {
            // Pieces report the unit price; other units report the total, so 2.5 of a unit priced
            // 10 gives 25.
            if (item.Unit != Unit.Piece)
            {
                return item.Quantity * item.Price;
            }
            return item.Price;
        }

        private string CategoryDesc(Thing item)
        {
            // Categories are looked up only inside the thing's own store; an unknown store or
            // category gives null.
            var store = _thingStores.FirstOrDefault(x => x.Id == item.IdStore);
            if (store != null)
            {
                return store.Categories.Where(x => x.Id == item.Category).Select(x => x.Description).FirstOrDefault();
            }
            return null;
        }

        private string GetThingMark(Thing item)
        {
            // Marks must match both id and store; a thing without a mark id gets null.
            if (item.IdMark != null)
            {
                return _thingMarks.FirstOrDefault(x => x.Id == item.IdMark && x.IdStore == item.IdStore)?.Description;
            }
            return null;
        }

        private string GetParameters(Thing item)
        {
            if (string.IsNullOrEmpty(item.Parameters))
            {
                return null;
            }
            // Digit runs are compared as whole strings, so id 1 does not match "12"; results keep
            // the parameter list's order and turn null descriptions into empty entries.
            var ids = Regex.Split(item.Parameters, @"\D+");
            return Join(", ", _thingParameters.Where(x => ids.Contains($"{x.Id}")).Select(x => x.Description ?? "").ToArray());
        }

        private string GetBarcode(string barcode)
        {
            // With barcodes disabled both "barcode" and "qrcode" are null; when enabled, "qrcode"
            // holds the raw barcode id.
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
