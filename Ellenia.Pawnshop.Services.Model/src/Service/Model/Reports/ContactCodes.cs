/*
 * Maps a Contact onto four string keys through GetCodes, passing "kont" to the Codes<T> base. Each
 * value is read from the item unchanged.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class ContactCodes : Codes<Contact>
    {
        public ContactCodes()
            : base("kont")
        {
        }

        protected override IDictionary<string, object> GetCodes(Contact item) =>
            new Dictionary<string, object>
            {
                { "data", item.Date },
                { "opis", item.RegDescription },
                { "typ", item.TypeDesc },
                { "uzt", item.UserSymbol }
            };
    }
}
