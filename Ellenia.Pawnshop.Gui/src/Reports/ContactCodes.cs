/*
 * Maps one Contact record to four template values under the "kont" prefix: its date, the
 * RegDescription text, the TypeDesc label and the user symbol.
 */
using System.Collections.Generic;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Core.Gui.Reports;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class ContactCodes : Codes<Contact>
    {
        public ContactCodes()
            : base("kont")
        {
        }

        protected override IDictionary<string, object> GetCodes(Contact item)
        {
            return new Dictionary<string, object> {
                { "data", item.Date },
                { "opis", item.RegDescription },
                { "typ", item.TypeDesc },
                { "uzt", item.UserSymbol }
            };
        }
    }
}
