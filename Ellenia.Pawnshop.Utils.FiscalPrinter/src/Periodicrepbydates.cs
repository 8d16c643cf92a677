/*
 * Builds a "periodicrepbydates" frame from a start date, an end date and a summary flag; nothing
 * checks that the start comes before the end.
 */
namespace Ellenia.Pawnshop.Utils.FiscalPrinter
{
    using System;
    using System.Linq;

    public class Periodicrepbydates : PosnetFrame
    {
        public Periodicrepbydates(DateTime from, DateTime to, bool summary)
            : base("periodicrepbydates",
                new Parameter("fd", from, false),
                new Parameter("td", to, false),
                new Parameter("su", summary))
        { }
    }
}
