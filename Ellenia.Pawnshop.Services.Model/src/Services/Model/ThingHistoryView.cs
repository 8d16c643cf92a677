/*
 * Serializable history row for one event on a thing, which labels its Type and compares rows by
 * event id and thing id.
 */
using System;
using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Services.Model
{
    [Serializable]
    public class ThingHistoryView
    {
        public int IdEvent { get; set; }

        public int IdThing { get; set; }

        public int IdOriginThing { get; set; }

        public int IdCompany { get; set; }

        public int Type { get; set; }

        public string TypeDesc
        {
            get
            {
                // Codes 1 to 3 and 10 to 12 get Polish labels; any other Type gives an empty
                // string, never null.
                switch (Type)
                {
                    case 1: return "Umowa pożyczki";
                    case 2: return "Umowa kupna sprzedaży";
                    case 3: return "Przyjęcie towaru";
                    case 10: return "Wydanie towaru";
                    case 11: return "Sprzedaż towaru";
                    case 12: return "Zwrot towaru";
                }
                return "";
            }
        }

        public DateTime Date { get; set; }

        public string Symbol { get; set; }

        public Number DocumentNo { get; set; }

        public string FullDocumentNo => DocumentNo.ToFullString(Symbol);

        /// <summary>
        /// Two rows are equal when the other object is a ThingHistoryView with the same IdEvent and
        /// IdThing; other fields are ignored. GetHashCode uses the same pair, so hashed collections
        /// stay consistent.
        /// </summary>
        public override bool Equals(object obj)
        {
            var x = obj as ThingHistoryView;
            return x != null && x.IdEvent == IdEvent && x.IdThing == IdThing;
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.Get(IdEvent, IdThing);
        }
    }
}
