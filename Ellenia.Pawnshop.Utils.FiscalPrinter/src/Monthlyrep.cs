/*
 * Builds a "monthlyrep" frame from a date given by the caller and a summary flag.
 */
namespace Ellenia.Pawnshop.Utils.FiscalPrinter
{
    using System;

    public class Monthlyrep : PosnetFrame
    {
        public Monthlyrep(DateTime date, bool summary)
            : base("monthlyrep",
                new Parameter("da", date, false),
                new Parameter("su", summary))
        { }
    }
}
