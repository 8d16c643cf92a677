/*
 * Turns one InventoryView into named values for a report, one key per field of the view. The
 * contract number appears twice: as the raw value and as its full string form. The estimated value
 * sits next to the estimated total.
 */
namespace Ellenia.Pawnshop.Gui.Reports
{
    using Ellenia.Core.Gui.Reports;
    using Ellenia.Pawnshop.Services.Model;
    using System.Collections.Generic;

    public class InventoryCodes : Codes<InventoryView>
    {
        public InventoryCodes()
            : base("mag")
        {
        }

        protected override IDictionary<string, object> GetCodes(InventoryView item)
        {
            return new Dictionary<string, object>()
            {
                { "opis", item.Description },
                { "kategoria", item.CategoryDescription },
                { "typ", item.TypeDesc },
                { "data", item.InDate },
                { "data_przew", item.AlienationDate },
                { "nr_umowy", item.ContractNo },
                { "nr_umowy_dl", item.ContractNo?.ToFullString() },
                { "kwota", item.EstimatedValue },
                { "wartosc", item.EstimatedTotalValue },
                { "ilosc", item.QuantityDescription },
                { "klient", item.Customer },
                { "adres", item.Address }
            };
        }
    }
}
