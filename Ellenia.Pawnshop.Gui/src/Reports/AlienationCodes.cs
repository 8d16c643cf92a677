/*
 * Turns one Alienation into named values for a report, with each key taken straight from one field
 * except the amount. That amount is summed over the alienated things. Each call builds a new
 * dictionary.
 */
namespace Ellenia.Pawnshop.Gui.Reports
{
    using Ellenia.Core.Gui.Reports;
    using Ellenia.Pawnshop.Services.Model.Events;
    using System.Collections.Generic;
    using System.Linq;

    public class AlienationCodes : Codes<Alienation>
    {
        public AlienationCodes()
            : base("przew")
        {
        }

        protected override IDictionary<string, object> GetCodes(Alienation item)
        {
            return new Dictionary<string, object>()
            {
                { "data", item.Date },
                { "kwota_poz", item.FinalPayment },
                { "kwota", item.Things.Sum(x => x.AlienationTotalValue) },
                { "opis", item.Description },
                { "uwagi", item.Remarks }
            };
        }
    }
}
