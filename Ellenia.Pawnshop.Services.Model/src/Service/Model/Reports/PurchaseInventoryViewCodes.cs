/*
 * Copies eight properties of a PurchaseInventoryView under fixed keys for the "um" Codes base,
 * with no formatting or null handling; both the contract number and the view's own full-number
 * property are passed as they stand.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class PurchaseInventoryViewCodes : Codes<PurchaseInventoryView>
    {
        public PurchaseInventoryViewCodes()
            : base("um")
        {
        }

        protected override IDictionary<string, object> GetCodes(PurchaseInventoryView item)
        {
            return new Dictionary<string, object>
            {
                { "nr_umowy", item.ContractNo },
                { "nr_umowy_dl", item.FullNumber },
                { "klient", item.CustomerAndAddress },
                { "klient_nazwa", item.Customer },
                { "klient_adres", item.Address },
                { "data", item.Date },
                { "kwota", item.Amount },
                { "towary", item.Things }
            };
        }
    }
}
