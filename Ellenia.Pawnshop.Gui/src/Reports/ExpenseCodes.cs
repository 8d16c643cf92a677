/*
 * Turns one Expense into named values for a report. These include the amount both as a number and
 * as text from Verbalize(true), plus optional schema and document fields.
 */
namespace Ellenia.Pawnshop.Gui.Reports
{
    using Ellenia.Core.Gui;
    using Ellenia.Core.Gui.Reports;
    using Ellenia.Pawnshop.Services.Model.Events;
    using System.Collections.Generic;

    public class ExpenseCodes : Codes<Expense>
    {
        /// <summary>
        /// Passes a fixed identifier to the Codes base class, as each of these code classes does
        /// with its own.
        /// </summary>
        public ExpenseCodes()
            : base("rozch")
        {
        }

        protected override IDictionary<string, object> GetCodes(Expense item)
        {
            return new Dictionary<string, object>()
            {
                { "data", item.Date },
                { "opis", item.Description },
                { "operacja", item.Operation },
                { "schemat", item.Schema?.Name },
                { "kwota", item.Amount },
                { "kwota_slownie", item.Amount.Verbalize(true) },
                { "nr_dokumentu", item.DocumentNo?.ToFullString() },
                { "tresc", item.RegDescription },
            };
        }
    }
}
