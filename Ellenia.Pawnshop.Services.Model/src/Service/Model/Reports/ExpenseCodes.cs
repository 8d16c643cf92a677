/*
 * Maps an Expense onto string keys for the Codes<T> base, passing "rozch" to its constructor. Most
 * values come straight from the item. The amount is also passed through the Verbalize extension,
 * and the schema's name is read through a null-conditional access.
 */
using System.Collections.Generic;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class ExpenseCodes : Codes<Expense>
    {
        public ExpenseCodes()
            : base("rozch")
        {
        }

        /// <summary>
        /// "schemat" and "nr_dokumentu" become null when Schema or DocumentNo is null.
        /// "kwota_slownie" is the result of Verbalize on Amount with includeCents set to true.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(Expense item) =>
            new Dictionary<string, object>
            {
                { "data",            item.Date },
                { "opis",            item.Description },
                { "operacja",        item.Operation },
                { "schemat",         item.Schema?.Name },
                { "kwota",           item.Amount },
                { "kwota_slownie",   item.Amount.Verbalize(includeCents: true) },
                { "nr_dokumentu",    item.DocumentNo?.ToFullString() },
                { "tresc",           item.RegDescription }
            };
    }
}
