/*
 * Sends the parameterless "vatget" frame and builds a rate set from the response parameters "va"
 * to "vg", one for each slot from A to G. Each value goes through a local parser that knows two
 * special codes, and the finished set is stored in Rates.
 */
namespace Ellenia.Pawnshop.Utils.FiscalPrinter
{
    using System;
    using System.Globalization;

    using DQ = Ellenia.Core.Gui.FiscalPrinter;

    public class Vatget : PosnetFrame
    {
        public Vatget() : base("vatget")
        { }

        protected override void OnResponse(Parameter[] parameters)
        {
            base.OnResponse(parameters);

            Func<string, decimal?> ParseDecimal = (x) =>
            {
                switch (x)
                {
                    // "101" becomes null and "100" becomes -1, the reverse of the codes Vatset
                    // writes for an unset rate and a negative one; any other text that is not a
                    // number makes decimal.Parse throw FormatException.
                    case "101": return null;
                    case "100": return -1;
                    // A comma is read as the decimal point and parsing uses the invariant
                    // culture, so the result does not depend on the current culture's separator.
                    default: return decimal.Parse(x.Replace(',', '.'), CultureInfo.InvariantCulture);
                }
            };

            // A new set is built on every response, and slots whose parameter is missing are not
            // set here.
            var rates = new DQ.VatRates();
            foreach (Parameter parameter in parameters)
            {
                string text = parameter.ToString();
                switch (parameter.Id)
                {
                    case "va": rates.Vat_A = ParseDecimal(text); break;
                    case "vb": rates.Vat_B = ParseDecimal(text); break;
                    case "vc": rates.Vat_C = ParseDecimal(text); break;
                    case "vd": rates.Vat_D = ParseDecimal(text); break;
                    case "ve": rates.Vat_E = ParseDecimal(text); break;
                    case "vf": rates.Vat_F = ParseDecimal(text); break;
                    case "vg": rates.Vat_G = ParseDecimal(text); break;
                }
            }
            this.Rates = rates;
        }

        public DQ.VatRates Rates { get; private set; }
    }
}
