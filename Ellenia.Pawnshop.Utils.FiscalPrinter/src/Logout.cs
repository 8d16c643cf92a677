/*
 * Builds a "logout" frame carrying the same name and cash number parameters as login.
 */
namespace Ellenia.Pawnshop.Utils.FiscalPrinter
{
    public class Logout : PosnetFrame
    {
        public Logout(string name, string cashNo)
            : base("logout",
                new Parameter("na", name),
                new Parameter("nk", cashNo))
        { }
    }
}
