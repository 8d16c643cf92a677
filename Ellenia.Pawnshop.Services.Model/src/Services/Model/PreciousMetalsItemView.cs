/*
 * Serializable row for one event on one item in the precious metals register, with date, type,
 * document, quantity, value, category, trial and reference figures. Two rows are equal when
 * IdEvent and IdThing match, and GetHashCode hashes the same pair, so sets and dictionaries keep
 * one row per event and item. TypeDesc and the quantity texts are computed on each read.
 */
namespace Ellenia.Pawnshop.Services.Model
{
    using System;

    using Ellenia.Core.Services.Model;
    using Ellenia.Pawnshop.Services.Model.Contracts;

    [Serializable]
    public class PreciousMetalsItemView
    {
        public int IdEvent { get; set; }
        public int IdThing { get; set; }
        
        public int IdCompany { get; set; }

        public DateTime Date { get; set; }

        public string Description { get; set; }

        public int Type { get; set; }
        public string TypeDesc
        {
            get
            {
                // Type 1, 2 and 3 map to receipt, sale and issue labels, and any other value falls
                // through to an empty string.
                switch (Type)
                {
                    case 1:
                        return "Przyjęcie";

                    case 2:
                        return "Sprzedaż";

                    case 3:
                        return "Wydanie";
                }

                return "";
            }
        }

        public int IdDocument { get; set; }
        public Number DocumentNo { get; set; }

        public decimal Quantity { get; set; }

        public string QuantityDescription
        {
            get { return Thing.GetQuantityDesc(Unit, Quantity); }
        }

        public decimal Value { get; set; }

        public decimal TotalValue { get; set; }

        public int Category { get; set; }
        public string CategoryDescription { get; set; }

        public int Trial { get; set; }
        public int Unit { get; set; }
        public int ReferenceTrial { get; set; }
        public int ReferenceQuantity { get; set; }

        public string ReferenceQuantityDescription
        {
            // The reference figure is described with the same Unit as Quantity.
            get { return Thing.GetQuantityDesc(Unit, ReferenceQuantity); }
        }


        public override bool Equals(object obj)
        {
            PreciousMetalsItemView other = obj as PreciousMetalsItemView;

            return other != null && other.IdEvent == IdEvent && other.IdThing == IdThing;
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.Get(IdEvent, IdThing);
        }
    }
}
