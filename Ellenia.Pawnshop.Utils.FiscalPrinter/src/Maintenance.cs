/*
 * Builds a PosnetFrame named "maintenance" with two parameters, the title as "te" and the date as
 * "da".
 */
using Ellenia.Pawnshop.Utils.FiscalPrinter;

namespace Ellenia.Core.Gui.FiscalPrinter
{
    public class Maintenance : PosnetFrame
    {
        public Maintenance(string title, System.DateTime date)
            : base("maintenance", new[]
                {
                    new Parameter("te", title),
                    new Parameter("da", date, false),
                })
        {

        }
    }
}
