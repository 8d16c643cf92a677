/*
 * Holds four mappers that all pass "stat" to the Codes base: Statisticts rows, counts per
 * criterion, Commitment figures and sales per category. Each GetCodes builds a new dictionary
 * straight from the item's properties, with no computation of its own.
 */
using System.Collections.Generic;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Core.Gui.Reports;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class StatisticsCodes : Codes<Statisticts>
    {
        public StatisticsCodes()
            : base("stat")
        {
        }

        protected override IDictionary<string, object> GetCodes(Statisticts item)
        {
            return new Dictionary<string, object> {
                { "data", item.Description },
                { "ile_poz", item.Count1 },
                { "kwota_poz", item.Amount1 },
                { "kwota_opl", item.Costs1 },
                { "kwota_poz_opl", item.Total1 },
                { "ile_splat", item.Count2 },
                { "kwota_splat_poz", item.Amount2 },
                { "kwota_splat_opl", item.Costs2 },
                { "kwota_splat", item.Total2 }
            };
        }
    }

    /// <summary>
    /// Works on plain string-to-int pairs, such as entries enumerated from a Dictionary&lt;string,
    /// int&gt;. The string goes under "kryterium" and the int under "ilosc".
    /// </summary>
    public class StatisticsPerStatusCodes : Codes<KeyValuePair<string, int>>
    {
        public StatisticsPerStatusCodes()
            : base("stat")
        {
        }

        protected override IDictionary<string, object> GetCodes(KeyValuePair<string, int> item)
        {
            return new Dictionary<string, object> {
                { "kryterium", item.Key },
                { "ilosc", item.Value }
            };
        }
    }

    /// <summary>
    /// Maps a Commitment: loans, current and overdue loans, goods with their purchase, input and
    /// alienation parts, cash state and total. All totals are read from the item, not added up
    /// here.
    /// </summary>
    public class CashCommitmentCodes : Codes<Commitment>
    {
        public CashCommitmentCodes()
            : base("stat")
        {
        }

        protected override IDictionary<string, object> GetCodes(Commitment item)
        {
            return new Dictionary<string, object> {
                { "pozyczki", item.Loans },
                { "pozyczki_biez", item.LoansCurrent },
                { "pozyczki_przet", item.LoansOverdue },
                { "towary", item.Things },
                { "towary_zak", item.ThingsPurchases },
                { "towary_przy", item.ThingsInputs },
                { "towary_prze", item.ThingsAlienations },
                { "kasa", item.CashState },
                { "razem", item.Total }
            };
        }
    }

    /// <summary>
    /// Maps a SalesByCategory row. "nabycie" comes from AlienationTotalValue and "zysk" from
    /// Profit, exactly as stored on the item.
    /// </summary>
    public class SalesByCategoryCodes : Codes<SalesByCategory>
    {
        public SalesByCategoryCodes()
            : base("stat")
        {
        }

        protected override IDictionary<string, object> GetCodes(SalesByCategory item)
        {
            return new Dictionary<string, object> {
                { "kategoria", item.CategoryDescription },
                { "ilosc", item.QuantityDescription },
                { "nabycie", item.AlienationTotalValue },
                { "sprzedaz", item.SaleTotalValue },
                { "zysk", item.Profit }
            };
        }
    }
}
