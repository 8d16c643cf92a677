/*
 * Builds a "login" frame from a name, a cash number and a print flag, passed unchanged.
 */
namespace Ellenia.Pawnshop.Utils.FiscalPrinter
{
    public class Login : PosnetFrame
    {
        public Login(string name, string cashNo, bool print)
            : base("login",
                new Parameter("na", name),
                new Parameter("nk", cashNo),
                new Parameter("dr", print))
        { }
    }
}
