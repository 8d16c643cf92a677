/*
 * Maps one AlienationView to template values under the "przew" prefix. It copies alienation,
 * contract and customer fields and builds two combined two-line values from them.
 */
using System.Collections.Generic;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Core.Gui.Reports;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class AlienationViewCodes : Codes<AlienationView>
    {
        public AlienationViewCodes()
            : base("przew")
        {
        }

        protected override IDictionary<string, object> GetCodes(AlienationView item)
        {
            return new Dictionary<string, object> {
                { "data", item.AlienationDate },
                { "kwota", item.AlienationValue },
                { "ilosc", item.QuantityDescription },
                { "wartosc", item.AlienationTotalValue },
                { "kategoria", item.CategoryDescription },
                { "data_umowy", item.ContractDate },
                { "nr_umowy", item.ContractNo },
                { "nr_umowy_dl", item.ContractNo?.ToFullString() },
                { "umowa", (item.ContractDate.HasValue ? item.ContractDate.Value.ToShortDateString() : "") + "\n" + item.ContractNo },
                { "info_umowy", item.ContractInfo },
                { "klient", item.Customer },
                { "adres", item.CustomerAddress },
                { "klient_adres", item.Customer + "\n" + item.CustomerAddress },
                { "opis", item.Description }
            };
        }
    }
}
