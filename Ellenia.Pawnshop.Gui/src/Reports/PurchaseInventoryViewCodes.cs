/*
 * Maps one PurchaseInventoryView row to template values under the "um" prefix.
 */
using Ellenia.Core.Gui.Reports;
using Ellenia.Pawnshop.Services.Model.Contracts;
using System.Collections.Generic;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class PurchaseInventoryViewCodes : Codes<PurchaseInventoryView>
    {
        public PurchaseInventoryViewCodes() : base("um")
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
