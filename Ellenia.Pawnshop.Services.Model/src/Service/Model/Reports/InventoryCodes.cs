/*
 * Maps an InventoryView onto string keys through GetCodes, passing "mag" to the Codes<T> base.
 * Every value is read from the item as given. The contract number appears both raw and as
 * ToFullString text, which is null for a null number.
 */
using Ellenia.Pawnshop.Services.Model;
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class InventoryCodes : Codes<InventoryView>
    {
        public InventoryCodes()
            : base("mag")
        {
        }

        /// <summary>
        /// "data" is filled from InDate, while AlienationDate has its own key "data_przew". A
        /// change to either date therefore affects only its own entry.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(InventoryView item) =>
            new Dictionary<string, object>
            {
                { "opis",          item.Description },
                { "kategoria",     item.CategoryDescription },
                { "typ",           item.TypeDesc },
                { "data",          item.InDate },
                { "data_przew",    item.AlienationDate },
                { "nr_umowy",      item.ContractNo },
                { "nr_umowy_dl",   item.ContractNo?.ToFullString() },
                { "kwota",         item.EstimatedValue },
                { "wartosc",       item.EstimatedTotalValue },
                { "ilosc",         item.QuantityDescription },
                { "klient",        item.Customer },
                { "adres",         item.Address }
            };
    }
}
