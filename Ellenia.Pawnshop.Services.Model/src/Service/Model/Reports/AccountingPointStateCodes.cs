/*
 * Maps an AccountingPointStateView onto string keys through GetCodes, passing "sta" to the
 * Codes<T> base. The item's own properties supply every value as they stand; none of the counts or
 * totals are added up here.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class AccountingPointStateCodes : Codes<AccountingPointStateView>
    {
        public AccountingPointStateCodes()
            : base("sta")
        {
        }

        /// <summary>
        /// Contract groups come as pairs: a count under a key ending in "_il" and a value under the
        /// same stem without it. For example, CurrentCount goes to "um_bie_il" and CurrentValue
        /// goes to "um_bie".
        /// </summary>
        protected override IDictionary<string, object> GetCodes(AccountingPointStateView item) =>
            new Dictionary<string, object>
            {
                { "id", item.PointId },
                { "symbol", item.PointSymbol },
                { "adres", item.PointAddress },

                { "um_bie_il", item.CurrentCount },
                { "um_bie", item.CurrentValue },

                { "um_pro_il", item.ProlongedCount },
                { "um_pro", item.ProlongedValue },

                { "um_zal_il", item.OverdueCount },
                { "um_zal", item.OverdueValue },

                { "um_razem", item.ContractTotalValue },

                { "kasa", item.CashState },

                { "mag_zloto", item.StoreGoldValue },
                { "mag_srebro", item.StoreSilverValue },
                { "mag_towary", item.StoreOthersValue },
                { "mag_razem", item.StoreTotalValue },

                { "razem", item.Total }
            };
    }
}
