/*
 * Supplies report template codes for schedule entries: GetCodes pairs fixed code names with a
 * ScheduleView's dates, contract number and description.
 */
using System.Collections.Generic;
using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class ScheduleCodes : Codes<ScheduleView>
    {
        public ScheduleCodes() : base("ter")
        {
        }

        protected override IDictionary<string, object> GetCodes(ScheduleView item)
        {
            // nr_umowy_dl holds the contract number's full string, or null when there is no
            // contract number.
            return new Dictionary<string, object>
            {
                {"akcja", item.ActionDate},
                {"data", item.Date},
                {"nr_umowy", item.ContractNo},
                {"nr_umowy_dl", item.ContractNo?.ToFullString()},
                {"opis", item.Description}
            };
        }
    }
}
