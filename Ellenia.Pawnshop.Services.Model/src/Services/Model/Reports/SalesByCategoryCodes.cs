/*
 * Maps a SalesByCategory row to template values for a per-category sales summary.
 */
namespace Ellenia.Pawnshop.Services.Model.Reports
{
    using System.Collections.Generic;
    using Ellenia.Core.Service.Model.Reports;

    public class SalesByCategoryCodes : Codes<SalesByCategory>
    {
        public SalesByCategoryCodes() : base("stat")
        { }

        /// <summary>
        /// Quantity comes from QuantityDescription, a ready-made text. Acquisition value, sale
        /// value and profit are passed as given, and none is recomputed here.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(SalesByCategory item)
        {
            var dict = new Dictionary<string, object>
                {
                    { "kategoria", item.CategoryDescription },
                    { "ilosc", item.QuantityDescription },
                    { "nabycie", item.AlienationTotalValue },
                    { "sprzedaz", item.SaleTotalValue },
                    { "zysk", item.Profit }
                };
            return dict;
        }
    }
}
