/*
 * Turns one Event into a dictionary of named report values by overriding GetCodes. The constructor
 * hands a fixed string to the Codes base class.
 */
using System.Collections.Generic;

using Ellenia.Core.Gui.Reports;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Gui.Model;
using Ellenia.Core.Gui;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class EventCodes : Codes<Event>
    {
        public EventCodes()
            : base("ope")
        { }

        protected override IDictionary<string, object> GetCodes(Event item)
        {
            // The opis entry comes from the event's own ToString rather than from a stored field.
            return new Dictionary<string, object>
            {
                { "data", item.Date },
                { "opis", item.ToString() },
                { "operacja", item.Operation },
                { "prac", item.UserSymbol },
            };
        }
    }
}
