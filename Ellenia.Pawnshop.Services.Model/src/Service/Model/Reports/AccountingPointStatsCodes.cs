/*
 * Maps an AccountingPointStatView onto string keys for the Codes<T> base, with "sta" passed to the
 * base constructor. Contract groups carry a count, a value and profit or return amounts. Store
 * groups carry a purchase value and a profit value. All values are copied from the item without
 * calculation, and each call builds a new dictionary.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class AccountingPointStatsCodes : Codes<AccountingPointStatView>
    {
        public AccountingPointStatsCodes()
            : base("sta")
        {
        }

        /// <summary>
        /// The first three keys begin with a capital letter, unlike the rest. The dictionary uses
        /// the default case-sensitive comparer, so "Id" and "id" count as different keys.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(AccountingPointStatView item) =>
            new Dictionary<string, object>
            {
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
