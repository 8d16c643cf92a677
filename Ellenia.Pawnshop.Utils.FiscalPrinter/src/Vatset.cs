/*
 * Builds a "vatset" frame from a rate set: seven parameters "va" to "vg" holding the formatted
 * rates, followed by "da" holding the current local time.
 */
namespace Ellenia.Pawnshop.Utils.FiscalPrinter
{
    using System;
    using System.Globalization;

    using DQ = Ellenia.Core.Gui.FiscalPrinter;

    public class Vatset : PosnetFrame
    {
        public Vatset(DQ.VatRates rates)
            : base("vatset", CreateParameters(rates))
        { }

        private static Parameter[] CreateParameters(DQ.VatRates rates)
        {
            // Null becomes "101" and any negative rate becomes "100", the codes Vatget turns back
            // into null and -1, so every negative rate reads back as -1.
            Func<decimal?, string> Format = (x) =>
            { 
                if (!x.HasValue)
                    return "101";
                // "N2" gives two decimals, e.g. 23 becomes "23.00";
                // its group and decimal separators follow the invariant culture.
                return x.Value < 0 ? "100" : x.Value.ToString("N2", CultureInfo.InvariantCulture);
            };
            // DateTime.Now is read once, when the frame is constructed.
            return new Parameter[]
            {
                new Parameter("va", Format(rates.Vat_A)),
                new Parameter("vb", Format(rates.Vat_B)),
                new Parameter("vc", Format(rates.Vat_C)),
                new Parameter("vd", Format(rates.Vat_D)),
                new Parameter("ve", Format(rates.Vat_E)),
                new Parameter("vf", Format(rates.Vat_F)),
                new Parameter("vg", Format(rates.Vat_G)),
                new Parameter("da", DateTime.Now, true)
            };
        }
    }
}
