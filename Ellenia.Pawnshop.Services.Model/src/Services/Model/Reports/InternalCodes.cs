/*
 * Maps an Internal transfer record to template values. The source store is labelled with the
 * symbol of a configured company, and the destination with the pawnshop symbol given at
 * construction. The company list is read once from the configuration service in the constructor
 * and reused for every item. The source company id is also fixed per instance, so every item
 * mapped by one instance resolves against the same company id.
 */
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Service.Model;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Services.Model.Reports
{
    public class InternalCodes : Codes<Internal>
    {
        private readonly IList<Company> _companies;
        private readonly int? _sourceComapnyId;
        private readonly string _pawnshopSymbol;

        public InternalCodes(string pawnshopSymbol, int? sourceComapnyId = null) : base("dmag")
        {
            // IConfigurationService must be registered with ServiceLocator before construction.
            // The list is cached for the lifetime of this instance, so later configuration changes
            // are not seen.
            this._companies = ServiceLocator.GetService<IConfigurationService>().GetCompanies();
            this._sourceComapnyId = sourceComapnyId;
            this._pawnshopSymbol = pawnshopSymbol;
        }

        /// <summary>
        /// numer is null when ContractNo is null. kwota_slownie carries the same Amount as kwota,
        /// passed through Verbalize(true).
        /// </summary>
        protected override IDictionary<string, object> GetCodes(Internal item)
        {
            var dict = new Dictionary<string, object>()
                {
                    { "numer", item.ContractNo?.ToFullString() },
                    { "data", item.Date },
                    { "info", item.Description },
                    { "uzt", item.UserSymbol },
                    { "numer_zew", item.ExternalNo },
                    { "kwota", item.Amount },
                    { "kwota_slownie", item.Amount.Verbalize(true) },
                    { "towary", item.ThingsDescAlienation },
                    { "z_mag", this.GetStoreSymbol(this._sourceComapnyId, item.FromPoint) },
                    { "do_mag", this._pawnshopSymbol}
                };
            return dict;
        }

        /// <summary>
        /// Returns the Symbol of the first company whose Id equals idCompany. When none matches, or
        /// the matched Symbol is null, the store text is returned instead; for example, id 5 with
        /// no company 5 yields the item's FromPoint string.
        /// </summary>
        private string GetStoreSymbol(int? idCompany, string store)
        {
            return this._companies.FirstOrDefault(x => x.Id == idCompany)?.Symbol ?? store;
        }
    }
}
