/*
 * Maps one AccountingPointStateView to template values under the "sta" prefix. It covers point
 * identity, contract counts and values, the cash state, store values and totals.
 */
using System.Collections.Generic;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Core.Gui.Reports;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class AccountingPointStateCodes : Codes<AccountingPointStateView>
    {
        public AccountingPointStateCodes()
            : base("sta")
        {
        }

        protected override IDictionary<string, object> GetCodes(AccountingPointStateView item)
        {
            return new Dictionary<string, object> {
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
}
