/*
 * Turns one AccountingContractView row into a dictionary of named values for a report template.
 * The constructor passes the prefix "roz" to the Codes base, and the other accounting row mappers
 * in these files pass the same prefix.
 */
using System.Collections.Generic;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Core.Gui.Reports;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class AccountingContractViewCodes : Codes<AccountingContractView>
    {
        public AccountingContractViewCodes()
            : base("roz")
        {
        }

        protected override IDictionary<string, object> GetCodes(AccountingContractView item)
        {
            // Keys must stay unique because the collection initializer calls Add, which throws on
            // a repeated key. "nr_umowy" keeps the ContractNo object itself. "nr_umowy_dl" holds
            // its ToFullString, or null when ContractNo is null.
            return new Dictionary<string, object> {
                { "data", item.Date },
                { "nr_umowy", item.ContractNo },
                { "nr_umowy_dl", item.ContractNo?.ToFullString() },
                { "termin", item.DueDate },
                { "klient", item.Customer },
                { "kwota", item.Amount },
                { "opl_uzg", item.Costs },
                { "data_przej", item.AlienationDate },
                { "data_sprz", item.SaleDate },
                { "data_zwr", item.PaidDate },
                { "marza_sprz", item.SaleProfit },
                { "kwota_sprz", item.SaleAmount },
                { "towary", item.Things },
                { "kategorie", item.Categories },
                { "pozyczka", item.PaidAmount },
                { "odsetki", item.Interest },
                { "opl_manip", item.InitialFee },
                { "opl_dod", item.Charges },
                { "opl_wind", item.FixedCosts },
                { "opl_razem", item.TotalCosts },
                { "razem", item.TotalPayment },
                { "marza", item.TotalProfit }
            };
        }
    }
}
