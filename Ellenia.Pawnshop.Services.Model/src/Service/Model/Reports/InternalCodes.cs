/*
 * Maps an Internal record to a dictionary of fixed keys for the "dmag" Codes base, including the
 * amount in words and the source and destination store symbols. The constructor loads the company
 * list once from the configuration service obtained through ServiceLocator. GetStoreSymbol
 * resolves the source store against that list and falls back to the item's FromPoint text. The
 * destination is always the pawnshop symbol passed to the constructor.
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
    public class InternalCodes : Codes<Internal>
    {
        private readonly IList<Company> _companies;
        /// <summary>
        /// One source company id serves every item mapped by this instance, so all items resolve
        /// the source against the same company.
        /// </summary>
        private readonly int? _sourceComapnyId;
        private readonly string _pawnshopSymbol;

        public InternalCodes(string pawnshopSymbol, int? sourceComapnyId = null)
            : base("dmag")
        {
            var service = ServiceLocator.GetService<IConfigurationService>();
            _companies = service.GetCompanies();
            _sourceComapnyId = sourceComapnyId;
            _pawnshopSymbol = pawnshopSymbol;
        }

        protected override IDictionary<string, object> GetCodes(Internal item)
        {
            return new Dictionary<string, object>
            {
                { "numer", item.ContractNo?.ToFullString() },
                { "data", item.Date },
                { "info", item.Description },
                { "uzt", item.UserSymbol },
                { "numer_zew", item.ExternalNo },
                { "kwota", item.Amount },
                { "kwota_slownie", item.Amount.Verbalize(true) },
                { "towary", item.ThingsDescAlienation },
                { "z_mag", GetStoreSymbol(_sourceComapnyId, item.FromPoint) },
                { "do_mag", _pawnshopSymbol }
            };
        }

        private string GetStoreSymbol(int? idCompany, string store)
        {
            var company = _companies.FirstOrDefault(x => x.Id == idCompany);
            // Falls back to the raw store text when no company Id equals idCompany or the matching
            // company has no Symbol; e.g. a missing id 7 with store "B" yields "B".
            return company?.Symbol ?? store;
        }
    }
}
