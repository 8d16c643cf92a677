/*
 * Maps a PurchaseInventoryView row to template values for a contract listing. It passes "um" to
 * the base constructor, as the print-view contract mapper also does.
 */
namespace Ellenia.Pawnshop.Services.Model.Reports
{
    using System.Collections.Generic;

    using Ellenia.Pawnshop.Services.Model.Contracts;
    using Ellenia.Core.Service.Model.Reports;

    public class PurchaseInventoryViewCodes : Codes<PurchaseInventoryView>
    {
        public PurchaseInventoryViewCodes() : base("um")
        { }

        /// <summary>
        /// nr_umowy_dl takes the view's precomputed FullNumber rather than formatting ContractNo
        /// here. klient holds the combined customer-and-address text, while klient_nazwa and
        /// klient_adres hold the split fields.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(PurchaseInventoryView item)
        {
            var dict = new Dictionary<string, object>()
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
            return dict;
        }
    }
}
