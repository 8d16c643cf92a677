namespace Ellenia.Pawnshop.Utils.FiscalPrinter
{
    public class Trinit : PosnetFrame
    {
        /// <summary>
        /// Starts a transaction; blockMode is sent as "bm".
        /// </summary>
        public Trinit(bool blockMode)
            : base("trinit", new Parameter("bm", blockMode))
        { }
    }
}
