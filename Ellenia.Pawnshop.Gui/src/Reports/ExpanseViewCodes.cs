/*
 * Maps one ExpanseView entry to template values under the "ka" prefix. Supplements and expenses go
 * to separate keys. The document number appears only as its full string, which is null when
 * absent.
 */
using System.Collections.Generic;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Core.Gui.Reports;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class ExpanseViewCodes : Codes<ExpanseView>
    {
        public ExpanseViewCodes()
            : base("ka")
        {
        }

        protected override IDictionary<string, object> GetCodes(ExpanseView item)
        {
            return new Dictionary<string, object> {
                { "data", item.Date },
                { "opis", item.Description },
                { "operacja", item.TypeDesc },
                { "uzupelnienia", item.Supplements },
                { "wydatki", item.Expenses },
                { "nr_dok", item.DocumentNo?.ToFullString() }
            };
        }
    }
}
