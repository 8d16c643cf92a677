/*
 * Maps one Internal document to named values, passing "dmag" to the Codes base constructor. The
 * company list is fetched once in the constructor and reused by every GetCodes call to resolve
 * "z_mag" from the stored source company id. "do_mag" is always the current pawnshop's symbol.
 */
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Gui;
using Ellenia.Core.Gui.Model;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Gui.Model;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class InternalCodes : Codes<Internal>
    {
        private IList<Company> _companies;
        private int? _sourceComapnyId;

        public InternalCodes(int? sourceComapnyId = null)
            : base("dmag")
        {
            _companies = ServiceLocator.GetService<IConfigurationService>().GetCompanies();
            _sourceComapnyId = sourceComapnyId;
        }

        /// <summary>
        /// "kwota" and "kwota_slownie" both come from Amount, so the number and its wording stay in
        /// step.
        /// </summary>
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
                { "towary",item.ThingsDescAlienation },
                { "z_mag", GetStoreSymbol(_sourceComapnyId, item.FromPoint)},
                { "do_mag", Global.Pawnshop.Symbol}
            };
        }

        /// <summary>
        /// Returns the Symbol of the company whose Id equals idCompany. It falls back to the store
        /// text when the list is null or no company matches. With a null idCompany, only a company
        /// with a null Id could match.
        /// </summary>
        private string GetStoreSymbol(int? idCompany, string store)
        {
            return _companies?.FirstOrDefault(x => x.Id == idCompany)?.Symbol ?? store;
        }
    }
}
