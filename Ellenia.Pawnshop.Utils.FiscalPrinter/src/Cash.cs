/*
 * Builds a "cash" frame; the amount is multiplied by 100 and truncated to int, so 12.345 gives
 * 1234.
 */
namespace Ellenia.Pawnshop.Utils.FiscalPrinter
{
    public class Cash : PosnetFrame
    {
        public Cash(decimal amount, bool input)
            : base("cash",
                new Parameter("kw", (int)(100 * amount)),
                new Parameter("wp", input))
        { }
    }
}
