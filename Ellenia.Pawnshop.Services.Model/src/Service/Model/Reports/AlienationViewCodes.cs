/*
 * Maps an AlienationView onto string keys for the Codes<T> base, passing it "przew". Besides
 * single fields, it builds two combined text entries that join values with a newline. One joins
 * the contract date and number; the other joins the customer and address.
 */
using Ellenia.Pawnshop.Services.Model;
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class AlienationViewCodes : Codes<AlienationView>
    {
        public AlienationViewCodes()
            : base("przew")
        {
        }

        /// <summary>
        /// "umowa" is the short date in the current culture, a newline, then ContractNo. With no
        /// date and a null number it is just "\n". In "klient_adres", a null Customer or address
        /// becomes empty text in the concatenation, so the newline is always present.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(AlienationView item) =>
            new Dictionary<string, object>
            {
                { "data",             item.AlienationDate },
                { "kwota",            item.AlienationValue },
                { "ilosc",            item.QuantityDescription },
                { "wartosc",          item.AlienationTotalValue },
                { "kategoria",        item.CategoryDescription },

                { "data_umowy",       item.ContractDate },
                { "nr_umowy",         item.ContractNo },
                { "nr_umowy_dl",      item.ContractNo?.ToFullString() },
                { "umowa",            (item.ContractDate.HasValue ? item.ContractDate.Value.ToShortDateString() : "") + "\n" + item.ContractNo },
                { "info_umowy",       item.ContractInfo },

                { "klient",           item.Customer },
                { "adres",            item.CustomerAddress },
                { "klient_adres",     item.Customer + "\n" + item.CustomerAddress },

                { "opis",             item.Description }
            };
    }
}
