/*
 * Maps one SalesByCategory row to five keys for the "stat" Codes base: category and quantity
 * descriptions, total acquisition value, total sale value and profit. All are copied without
 * calculation, so profit is whatever the row already holds.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class SalesByCategoryCodes : Codes<SalesByCategory>
    {
        public SalesByCategoryCodes()
            : base("stat")
        {
        }

        protected override IDictionary<string, object> GetCodes(SalesByCategory item)
        {
            return new Dictionary<string, object>
            {
                { "kategoria", item.CategoryDescription },
                { "ilosc", item.QuantityDescription },
                { "nabycie", item.AlienationTotalValue },
                { "sprzedaz", item.SaleTotalValue },
                { "zysk", item.Profit }
            };
        }
    }
}
