/*
 * Exposes an AccountingContractView as a dictionary of string keys to values by overriding
 * GetCodes from the Codes<T> base; the constructor passes "roz" to that base. Each call builds a
 * new dictionary and only reads properties of the item, so the class keeps no state between calls.
 * ContractNo appears twice: once as the raw object and once as ToFullString text, which is null
 * when ContractNo is null.
 */
using Ellenia.Pawnshop.Services.Model.Events;
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class AccountingContractViewCodes : Codes<AccountingContractView>
    {
        public AccountingContractViewCodes()
            : base("roz")
        {
        }

        /// <summary>
        /// The collection initializer calls Add for each entry. A repeated key would make every
        /// call throw ArgumentException, so a new key must differ from all existing ones.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(AccountingContractView item) =>
            new Dictionary<string, object>
            {
                { "data",            item.Date },
                { "nr_umowy",        item.ContractNo },
                { "nr_umowy_dl",     item.ContractNo?.ToFullString() },
                { "termin",          item.DueDate },
                { "klient",          item.Customer },
                { "kwota",           item.Amount },
                { "opl_uzg",         item.Costs },
                { "data_przej",      item.AlienationDate },
                { "data_sprz",       item.SaleDate },
                { "data_zwr",        item.PaidDate },
                { "marza_sprz",      item.SaleProfit },
                { "kwota_sprz",      item.SaleAmount },
                { "towary",          item.Things },
                { "kategorie",       item.Categories },
                { "pozyczka",        item.PaidAmount },
                { "odsetki",         item.Interest },
                { "opl_manip",       item.InitialFee },
                { "opl_dod",         item.Charges },
                { "opl_wind",        item.FixedCosts },
                { "opl_razem",       item.TotalCosts },
                { "razem",           item.TotalPayment },
                { "marza",           item.TotalProfit }
            };
    }
}
