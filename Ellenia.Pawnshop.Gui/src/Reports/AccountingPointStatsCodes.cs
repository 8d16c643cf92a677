/*
 * Maps one AccountingPointStatView to template values under the "sta" prefix, which the point
 * state mapper also uses. It covers contract, prolonged and canceled counts and amounts, store
 * purchase and profit values for gold, silver and other goods, and a total profit.
 */
using System.Collections.Generic;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Core.Gui.Reports;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class AccountingPointStatsCodes : Codes<AccountingPointStatView>
    {
        public AccountingPointStatsCodes()
            : base("sta")
        {
        }

        protected override IDictionary<string, object> GetCodes(AccountingPointStatView item)
        {
            return new Dictionary<string, object> {
                { "Id", item.PointId },
                { "Symbol", item.PointSymbol },
                { "Adres", item.PointAddress },
                { "um_ile", item.ContractCount },
                { "um_wart", item.ContractValue },
                { "um_pro_ile", item.ProlongedCount },
                { "um_pro_wart", item.ProlongedValue },
                { "um_pro_opl", item.ProlongedProfit },
                { "um_pro_zwrot", item.ProlongedReturns },
                { "um_ods_ile", item.CanceledCount },
                { "um_ods_wart", item.CanceledValue },
                { "um_ods_opl", item.CanceledProfit },
                { "mag_zloto", item.StoreGoldPurchaseValue },
                { "mag_zloto_zysk", item.StoreGoldProfitValue },
                { "mag_srebro", item.StoreSilverPurchaseValue },
                { "mag_srebro_zysk", item.StoreSilverProfitValue },
                { "mag_towary", item.StoreOthersPurchaseValue },
                { "mag_towary_zysk", item.StoreOthersProfitValue },
                { "razem_zysk", item.TotalProfit }
            };
        }
    }
}
