/*
 * Builds a PosnetFrame named "opendrwr" that carries no parameters, passed as an empty Parameter
 * array.
 */
using Ellenia.Pawnshop.Utils.FiscalPrinter;

namespace Ellenia.Core.Gui.FiscalPrinter
{
    public class Opendrwr : PosnetFrame
    {
        public Opendrwr() : base("opendrwr", new Parameter[0]) { }
    }
}
