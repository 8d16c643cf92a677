using System;
using System.Collections.Generic;
using System.Linq;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    /// <summary>
    /// A pledged, bought or stocked item. Values are per unit; the totals multiply by Quantity.
    /// </summary>
    [Serializable]
    public class Thing
    {
        public static IDictionary<int, string> Statuses => new Dictionary<int, string>
        {
            { ThingStatus.Stored, "W magazynie" },
            { ThingStatus.Pledged, "W zastawie" },
            { ThingStatus.Alienated, "Przejęty" },
            { ThingStatus.Returned, "Zwrócony" },
            { ThingStatus.Reserved, "Zarezerwowany" },
            { ThingStatus.Sold, "Sprzedany" }
        };

        public static IDictionary<int, string> Units => new Dictionary<int, string>
        {
            { Contracts.Unit.Piece, "szt." },
            { Contracts.Unit.Gram, "g" }
        };

        private static readonly IDictionary<int, string> Types = new Dictionary<int, string>
        {
            { ThingType.New, "Nowy" },
            { ThingType.Used, "Używany" },
            { ThingType.ScrapMetal, "Złom" }
        };

        /// <summary>
        /// Quantity with its unit, e.g. "2 szt." or "12,5 g"; null without a quantity.
        /// </summary>
        public static string GetQuantityDesc(int unit, decimal? quantity)
        {
            return quantity == null ? null : $"{quantity:0.###} {(Units.TryGetValue(unit, out var name) ? name : "")}".TrimEnd();
        }

        /// <summary>
        /// One line per thing with its takeover value, as the printouts list them.
        /// </summary>
        public static string DescAlienation(IEnumerable<Thing> things)
        {
            return string.Join("\n", things.Select(x => $"- {x.Description} - {x.QuantityDescription} o łącznej wartości {x.AlienationTotalValue:N2} zł"));
        }

        public static string GetTypeDesc(int type) => Types.TryGetValue(type, out var name) ? name : null;

        public int Id { get; set; }
        public Contract Contract { get; set; }
        public int IdStore { get; set; }
        public int IdOriginThing { get; set; }
        public int? IdAlienation { get; set; }
        public int? IdPicture { get; set; }
        public ThingPicture Picture { get; set; }
        public ThingAuction Auction1 { get; set; }
        public ThingAuction Auction2 { get; set; }
        public ThingAuction Auction3 { get; set; }
        public string Description { get; set; }
        public string MoreDescription { get; set; }
        public string Identifier { get; set; }
        /// <summary>Ids of the thing parameters as ";id;id;".</summary>
        public string Parameters { get; set; }
        public string Barcode { get; set; }
        public int Category { get; set; }
        public int Type { get; set; }
        public int Unit { get; set; }
        public decimal Quantity { get; set; }
        public decimal? EstimatedValue { get; set; }
        public decimal? AlienationValue { get; set; }
        public decimal? PrevAlienationValue { get; set; }
        public decimal? NetValue { get; set; }
        public decimal? Price { get; set; }
        public decimal VatRate { get; set; }
        public int Status { get; set; }
        public int AlienationType { get; set; }
        public int? IdMark { get; set; }
        public int? Trial { get; set; }
        public int Mark { get; set; }
        public bool Block { get; set; }
        public bool ExcludeFromDiscount { get; set; }

        /// <summary>Stock left, read from the store views by the store service; not stored.</summary>
        public decimal? CurrentQuantity { get; set; }

        public decimal? EstimatedTotalValue => Quantity * EstimatedValue;
        public decimal? AlienationTotalValue => Quantity * AlienationValue;
        public decimal? NetValueTotal => Quantity * NetValue;
        public string QuantityDescription => GetQuantityDesc(Unit, Quantity);
        public string UnitDesc => Units.TryGetValue(Unit, out var name) ? name : null;
        public string TypeDesc => GetTypeDesc(Type);
        public string BarcodeId => string.IsNullOrEmpty(Barcode) ? Id.ToString() : Barcode;

        public string ShortDesc(int length) => Shorten(Description, length);
        public string ShortMoreDesc(int length) => Shorten(MoreDescription, length);

        /// <summary>
        /// Company number and thing id, once the thing is saved and has its id.
        /// </summary>
        public void SetBarcodeCode(int idCompany)
        {
            Barcode = $"{idCompany:000}{Id:000000000}";
        }

        /// <summary>
        /// A sale is undone: the thing goes back to the status a takeover gives it, alienated for a
        /// loan, in store otherwise.
        /// </summary>
        public void RevertSoldStatus()
        {
            Status = Contract is Loan ? ThingStatus.Alienated : ThingStatus.Stored;
        }

        private static string Shorten(string text, int length) => text == null || text.Length <= length ? text : text.Substring(0, length);
    }
}
