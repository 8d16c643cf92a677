/*
 * Maps an Event onto string keys for the Codes<T> base, passing "ope" to its constructor. All
 * values come straight from the item.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class EventCodes : Codes<Event>
    {
        public EventCodes()
            : base("ope")
        {
        }

        /// <summary>
        /// "opis" is the item's own ToString result, so its text is whatever Event's ToString
        /// produces.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(Event item) =>
            new Dictionary<string, object>
            {
                { "data", item.Date },
                { "opis", item.ToString() },
                { "operacja", item.Operation },
                { "prac", item.UserSymbol }
            };
    }
}
