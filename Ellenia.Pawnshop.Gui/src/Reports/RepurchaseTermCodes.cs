/*
 * Turns a RepurchaseTerm into named values for the Codes base class, passing "pro" to its
 * constructor, and builds a new dictionary on each GetCodes call.
 */
using System.Collections.Generic;
using Ellenia.Core.Gui;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class RepurchaseTermCodes : Codes<RepurchaseTerm>
    {
        public RepurchaseTermCodes() : base("pro")
        {}

        protected override IDictionary<string, object> GetCodes(RepurchaseTerm item)
        {
            // TotalValue goes in twice, once as is and once through Verbalize. Keys must stay
            // distinct, because the collection initializer's Add throws on a repeated key.
            return new Dictionary<string, object>
                       {
                           { "data", item.Date },
                           { "data_odkupu", item.DueDate },
                           { "dni", item.Days },
                           { "opis", item.Description },
                           { "wart_odkupu", item.TotalValue },
                           { "wart_odkupu_slownie", item.TotalValue.Verbalize() },
                       };
        }
    }
}
