/*
 * Builds a "cashstaterep" command frame that carries no parameters.
 */
namespace Ellenia.Pawnshop.Utils.FiscalPrinter
{
    public class Cashstaterep : PosnetFrame
    {
        public Cashstaterep()
            : base("cashstaterep")
        { }
    }
}
