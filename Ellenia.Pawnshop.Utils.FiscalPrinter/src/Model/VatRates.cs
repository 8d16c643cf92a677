using System.Collections.Generic;
using System.Linq;

namespace Ellenia.Core.Gui.FiscalPrinter
{
    /// <summary>
    /// The device's rates A to G in percent: -1 marks an exempt rate ("zw"), null an undefined one.
    /// </summary>
    public class VatRates
    {
        private static readonly string[] Letters = { "A", "B", "C", "D", "E", "F", "G" };

        public decimal? Vat_A { get; set; }
        public decimal? Vat_B { get; set; }
        public decimal? Vat_C { get; set; }
        public decimal? Vat_D { get; set; }
        public decimal? Vat_E { get; set; }
        public decimal? Vat_F { get; set; }
        public decimal? Vat_G { get; set; }

        /// <summary>
        /// The first count rates, from A on.
        /// </summary>
        public IList<decimal?> ToList(int count)
        {
            return new[] { Vat_A, Vat_B, Vat_C, Vat_D, Vat_E, Vat_F, Vat_G }.Take(count).ToList();
        }

        public string GetPtu(decimal vat)
        {
            return GetPtu(vat, null);
        }

        /// <summary>
        /// The letter of the first rate equal to vat, leaving out the technical-zero letter; null
        /// when no rate matches.
        /// </summary>
        public string GetPtu(decimal vat, string technicalZero)
        {
            var rates = ToList(Letters.Length);
            return Letters.Where((x, i) => rates[i] == vat && x != technicalZero).FirstOrDefault();
        }

        public decimal? GetVatRate(string letter)
        {
            var i = System.Array.IndexOf(Letters, letter);
            return i < 0 ? null : ToList(Letters.Length)[i];
        }
    }
}
