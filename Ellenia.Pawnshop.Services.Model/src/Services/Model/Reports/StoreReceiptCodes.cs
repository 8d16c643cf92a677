/*
 * Maps a StoreReceipt to template values for a goods release document, with the pawnshop symbol as
 * the source store. Unlike the internal-transfer mapper, which fixes one company id per instance,
 * the destination company comes from each receipt's IdDestinationPoint. Police unit, officer and
 * contact fields are carried through as given.
 */
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Service.Model;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Extensions;

namespace Ellenia.Pawnshop.Services.Model.Reports
{
    public class StoreReceiptCodes : Codes<StoreReceipt>
    {
        private readonly IList<Company> _companies;
        private readonly string _pawnshopSymbol;

        public StoreReceiptCodes(string pawnshopSymbol) : base("dmag")
        {
            // Companies are read once from the configuration service and cached for all receipts
            // mapped by this instance; the service must be registered first.
            this._companies = ServiceLocator.GetService<IConfigurationService>().GetCompanies();
            this._pawnshopSymbol = pawnshopSymbol;
        }

        /// <summary>
        /// kwota and kwota_slownie both derive from Total, the second through Verbalize(true).
        /// numer is null when ReceiptNo is null.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(StoreReceipt item)
        {
            var dict = new Dictionary<string, object>()
                {
                    { "numer", item.ReceiptNo?.ToFullString() },
                    { "data", item.Date },
                    { "info", item.Description },
                    { "uzt", item.UserSymbol },
                    { "numer_zew", item.ExternalNo },
                    { "kwota", item.Total },
                    { "kwota_slownie", item.Total.Verbalize(true) },
                    { "towary", item.ThingsDescAlienation },
                    { "z_mag", this._pawnshopSymbol },
                    { "do_mag", this.GetStoreSymbol(item.IdDestinationPoint, item.ToPoint) },
                    { "policja", item.PoliceUnit },
                    { "policjant", item.Policeman },
                    { "policja_kontakt", item.PoliceContact }
                };
            return dict;
        }

        /// <summary>
        /// Returns the first matching company's Symbol, falling back to the receipt's ToPoint text
        /// when there is no match, including a null IdDestinationPoint that matches no company, or
        /// when the symbol is null.
        /// </summary>
        private string GetStoreSymbol(int? idCompany, string store)
        {
            return this._companies.FirstOrDefault(x => x.Id == idCompany)?.Symbol ?? store;
        }
    }
}
