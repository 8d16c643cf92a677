/*
 * Maps a StoreInputsView row to template values for a store intake listing. The point goods came
 * from is named by the symbol of a configured company when the source company id given at
 * construction matches one, and by the row's FromPoint text otherwise.
 */
using System.Collections.Generic;
using System.Linq;

using Ellenia.Core.Service.Model;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;

using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Services.Model.Reports
{
    public class StoreInputsCodes : Codes<StoreInputsView>
    {
        private readonly IList<Company> _companies;
        private readonly int? _sourceComapnyId;

        public StoreInputsCodes(int? sourceComapnyId = null) : base("magp")
        {
            // The company list is loaded once from the configuration service, which must be
            // registered before construction. The source id is fixed for every row this instance
            // maps.
            this._companies = ServiceLocator.GetService<IConfigurationService>().GetCompanies();
            this._sourceComapnyId = sourceComapnyId;
        }

        /// <summary>
        /// numer formats ContractNo through ToFullString and is null when there is no contract
        /// number.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(StoreInputsView item)
        {
            var dict = new Dictionary<string, object>()
                {
                    { "numer", item.ContractNo?.ToFullString() },
                    { "data", item.Date },
                    { "opis", item.Description },
                    { "numer_zew", item.ExternalNo },
                    { "ilosc", item.QuantityDescription },
                    { "kwota", item.Amount },
                    { "wartosc", item.TotalAmount },
                    { "punkt", this.GetStoreSymbol(this._sourceComapnyId, item.FromPoint) }
                };
            return dict;
        }

        /// <summary>
        /// The first company with a matching Id wins. No match, or a null Symbol, falls back to the
        /// store text.
        /// </summary>
        private string GetStoreSymbol(int? idCompany, string store)
        {
            return this._companies.FirstOrDefault(x => x.Id == idCompany)?.Symbol ?? store;
        }

    }
}
