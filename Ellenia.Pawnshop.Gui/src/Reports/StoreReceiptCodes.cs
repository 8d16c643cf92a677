/*
 * Maps one StoreReceipt to named values under "dmag". "z_mag" is fixed to the current pawnshop's
 * symbol. "do_mag" comes from the receipt's destination point id, looked up in a company list
 * fetched once in the constructor.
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
    public class StoreReceiptCodes : Codes<StoreReceipt>
    {
        private IList<Company> _companies;

        public StoreReceiptCodes()
            : base("dmag")
        {
            _companies = ServiceLocator.GetService<IConfigurationService>().GetCompanies();
        }

        /// <summary>
        /// Both amount keys read Total, so "kwota" and its verbal form "kwota_slownie" always
        /// describe the same figure.
        /// </summary>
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
                           { "z_mag", Global.Pawnshop.Symbol },
                           { "do_mag", GetStoreSymbol(item.IdDestinationPoint, item.ToPoint)}
                       };
        }

        /// <summary>
        /// The destination point id is treated as a company Id. For example, id 3 with a company
        /// whose Id is 3 gives that company's Symbol. With no match, or a null list, ToPoint is
        /// returned unchanged.
        /// </summary>
        private string GetStoreSymbol(int? idCompany, string store)
        {
            return _companies?.FirstOrDefault(x => x.Id == idCompany)?.Symbol ?? store;
        }
    }
}
