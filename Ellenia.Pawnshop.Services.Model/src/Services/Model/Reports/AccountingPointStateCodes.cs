/*
 * Turns one AccountingPointStateView row into named values for the Codes base. The constructor
 * passes the prefix "sta", and GetCodes returns a new dictionary that pairs each key with one
 * property of the item.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Services.Model.Reports
{
    public class AccountingPointStateCodes : Codes<AccountingPointStateView>
    {
        public AccountingPointStateCodes()
            : base("sta")
        {
        }

        protected override IDictionary<string, object> GetCodes(AccountingPointStateView item)
        {
            // Keys here are all lower-case, while AccountingPointStatsCodes uses "Id", "Symbol"
            // and "Adres". The default Dictionary comparer is case-sensitive, so a lookup must
            // match the casing exactly.
            return new Dictionary<string, object>
            {
                {"id", item.PointId},
                {"symbol", item.PointSymbol},
                {"adres", item.PointAddress},
                {"um_bie_il", item.CurrentCount},
                {"um_bie", item.CurrentValue},
                {"um_pro_il", item.ProlongedCount},
                {"um_pro", item.ProlongedValue},
                {"um_zal_il", item.OverdueCount},
                {"um_zal", item.OverdueValue},
                {"um_razem", item.ContractTotalValue},
                {"kasa", item.CashState},
                {"mag_zloto", item.StoreGoldValue},
                {"mag_srebro", item.StoreSilverValue},
                {"mag_towary", item.StoreOthersValue},
                {"mag_razem", item.StoreTotalValue},
                {"razem", item.Total},
            };
        }
    }
}
