/*
 * Builds a "dailyrep" frame whose "da" parameter is today's date, taken at construction.
 */
namespace Ellenia.Pawnshop.Utils.FiscalPrinter
{
    using System;

    public class Dailyrep : PosnetFrame
    {
        public Dailyrep()
            : base("dailyrep", new Parameter("da", DateTime.Today, false))
        { }
    }
}
