/*
 * Maps an ExpanseView onto string keys for the Codes<T> base, passing it "ka". All values are read
 * from the item.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class ExpanseViewCodes : Codes<ExpanseView>
    {
        public ExpanseViewCodes()
            : base("ka")
        {
        }

        /// <summary>
        /// "nr_dok" holds the ToFullString text of DocumentNo, not the raw number. It is null when
        /// DocumentNo is null.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(ExpanseView item) =>
            new Dictionary<string, object>
            {
                { "data", item.Date },
                { "opis", item.Description },
                { "operacja", item.TypeDesc },
                { "uzupelnienia", item.Supplements },
                { "wydatki", item.Expenses },
                { "nr_dok", item.DocumentNo?.ToFullString() }
            };
    }
}
