/*
 * Maps an Alienation onto string keys through GetCodes, passing "przew" to the Codes<T> base. Most
 * entries are copied from the item, but one is a sum over its things.
 */
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class AlienationCodes : Codes<Alienation>
    {
        public AlienationCodes()
            : base("przew")
        {
        }

        /// <summary>
        /// "kwota" is the sum of AlienationTotalValue over Things, so an item with no things gives
        /// 0. "kwota_poz" is taken from FinalPayment and is separate from that sum.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(Alienation item) =>
            new Dictionary<string, object>
            {
                { "data",          item.Date },
                { "kwota_poz",     item.FinalPayment },
                { "kwota",         item.Things.Sum(x => x.AlienationTotalValue) },
                { "opis",          item.Description },
                { "uwagi",         item.Remarks }
            };
    }
}
