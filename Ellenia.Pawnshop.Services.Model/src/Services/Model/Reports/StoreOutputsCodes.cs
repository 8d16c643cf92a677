/*
 * Maps a StoreOutputsView row to template values for a store release listing. It mirrors the
 * intake mapper but names the destination: the destination company id given at construction picks
 * a company symbol, with the row's ToPoint as fallback.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Extensions;
using System.Linq;

namespace Ellenia.Pawnshop.Services.Model.Reports
{
    public class StoreOutputsCodes : Codes<StoreOutputsView>
    {
        private readonly IList<Company> _companies;
        private readonly int? _destComapnyId;

        public StoreOutputsCodes(int? destComapnyId = null) : base("magw") 
        {
            // Companies are read once from the configuration service and cached. The destination
            // id stays the same for every row mapped by this instance.
            this._companies = ServiceLocator.GetService<IConfigurationService>().GetCompanies();
            this._destComapnyId = destComapnyId;
        }

        /// <summary>
        /// numer comes from DocumentNo rather than a contract number and is null when that is
        /// absent.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(StoreOutputsView item)
        {
            var dict = new Dictionary<string, object>()
                {
                    { "numer", item.DocumentNo?.ToFullString() },
                    { "data", item.Date },
                    { "opis", item.Description },
                    { "numer_zew", item.ExternalNo },
                    { "ilosc", item.QuantityDescription },
                    { "kwota", item.Amount },
                    { "wartosc", item.TotalAmount },
                    { "punkt", this.GetStoreSymbol(this._destComapnyId, item.ToPoint) }
                };
            return dict;
        }

        /// <summary>
        /// Returns the first matching company's Symbol, or the ToPoint text when nothing matches or
        /// the symbol is null.
        /// </summary>
        private string GetStoreSymbol(int? idCompany, string store)
        {
            return this._companies.FirstOrDefault(x => x.Id == idCompany)?.Symbol ?? store;
        }
    }
}
