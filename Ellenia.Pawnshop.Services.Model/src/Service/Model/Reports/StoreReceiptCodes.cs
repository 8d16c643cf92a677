/*
 * Maps a StoreReceipt to a dictionary for the "dmag" Codes base, the same string InternalCodes
 * passes, and mirrors InternalCodes in the other direction. The source store is always the
 * pawnshop symbol given to the constructor. The destination is resolved from the receipt's
 * IdDestinationPoint against the company list, loaded once through ServiceLocator.
 */
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class StoreReceiptCodes : Codes<StoreReceipt>
    {
        private readonly IList<Company> _companies;
        private readonly string _pawnshopSymbol;

        public StoreReceiptCodes(string pawnshopSymbol)
            : base("dmag")
        {
            var service = ServiceLocator.GetService<IConfigurationService>();
            _companies = service.GetCompanies();
            _pawnshopSymbol = pawnshopSymbol;
        }

        protected override IDictionary<string, object> GetCodes(StoreReceipt item)
        {
            return new Dictionary<string, object>
            {
                { "numer", item.ReceiptNo?.ToFullString() },
                { "data", item.Date },
                { "info", item.Description },
                { "uzt", item.UserSymbol },
                { "numer_zew", item.ExternalNo },
                { "kwota", item.Total },
                { "kwota_slownie", item.Total.Verbalize(true) },
                { "towary", item.ThingsDescAlienation },
                { "z_mag", _pawnshopSymbol },
                { "do_mag", GetStoreSymbol(item.IdDestinationPoint, item.ToPoint) }
            };
        }

        /// <summary>
        /// Returns the matching company's Symbol, or the receipt's ToPoint text when no company Id
        /// equals the destination id or the match has no Symbol.
        /// </summary>
        private string GetStoreSymbol(int? idCompany, string store)
        {
            var company = _companies.FirstOrDefault(x => x.Id == idCompany);
            return company?.Symbol ?? store;
        }
    }
}
