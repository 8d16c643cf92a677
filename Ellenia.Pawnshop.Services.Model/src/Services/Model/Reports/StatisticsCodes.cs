/*
 * Maps a Statisticts row to template values, splitting its two numbered groups of count, amount,
 * costs and total into two key families.
 */
namespace Ellenia.Pawnshop.Services.Model.Reports
{
    using System.Collections.Generic;
    using Ellenia.Core.Service.Model.Reports;

    public class StatisticsCodes : Codes<Statisticts>
    {
        public StatisticsCodes() : base("stat")
        { }

        /// <summary>
        /// Fields suffixed 1 feed ile_poz and the _poz and _opl keys; fields suffixed 2 feed
        /// ile_splat and the _splat keys, in the same order. data carries the Description text, not
        /// a date value.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(Statisticts item)
        {
            var dict = new Dictionary<string, object>
                {
                    { "data", item.Description },
                    { "ile_poz", item.Count1 },
                    { "kwota_poz", item.Amount1 },
                    { "kwota_opl", item.Costs1 },
                    { "kwota_poz_opl", item.Total1 },
                    { "ile_splat", item.Count2 },
                    { "kwota_splat_poz", item.Amount2 },
                    { "kwota_splat_opl", item.Costs2 },
                    { "kwota_splat", item.Total2 },
                };
            return dict;
        }
    }
}
