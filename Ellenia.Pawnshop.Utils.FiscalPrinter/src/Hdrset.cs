/*
 * Builds an "hdrset" frame whose "tx" parameter encodes a list of header rows in the same marker
 * format that Hdrget parses. Each row becomes its flag markers followed by its description with
 * every ampersand doubled, and the rows are joined with carriage returns.
 */
namespace Ellenia.Pawnshop.Utils.FiscalPrinter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using DP = Ellenia.Core.Gui.FiscalPrinter;

    public class Hdrset : PosnetFrame
    {
        public Hdrset (IList<DP.Header> headers)
            : base("hdrset", new Parameter("tx", GetFormatedString(headers)))
        { }

        private static string GetFormatedString(IList<DP.Header> headers)
        {
            return string.Join("\r", headers.Select(
                x =>
                {
                    string s = string.Empty;
                    if (x.Wide)
                        s += "&w";
                    if (x.Bold)
                        s += "&b";
                    if (x.Center)
                        s += "&c";
                    if (x.Underline)
                        s += "&u";
                    if (x.High)
                        s += "&h";
                    if (x.Italic)
                        s += "&i";
                    // A null or empty description leaves only the markers; Bold and Center with
                    // "A&B" gives "&b&cA&&B".
                    if (!string.IsNullOrEmpty(x.Description))
                        s += x.Description.Replace("&", "&&");
                    return s;
                }));
        }
    }
}
