/*
 * Sends the parameterless "hdrget" frame and turns the "tx" parameter of its response into a list
 * of header rows. OnResponse runs the base handling first, then hands the text to ParseData, which
 * splits it on carriage returns and reads each row's formatting markers. Header stays null until a
 * response containing "tx" is handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ellenia.Pawnshop.Utils.FiscalPrinter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using DP = Ellenia.Core.Gui.FiscalPrinter;

    public class Hdrget : PosnetFrame
    {
        public Hdrget() : base("hdrget")
        { }

        protected override void OnResponse(Parameter[] parameters)
        {
            base.OnResponse(parameters);
            foreach (Parameter parameter in parameters)
            {
                switch (parameter.Id)
                {
                    case "tx": this.Header = this.ParseData(parameter.ToString()); break;
                }
            }
        }

        /// <summary>
        /// Each row gets one flag per two-character marker found anywhere in it; the markers are
        /// then removed and a doubled ampersand becomes a single one, so "&amp;b&amp;cA&amp;&amp;B"
        /// gives Bold and Center with text "A&amp;B". Rows keep their order, and empty rows are
        /// kept.
        /// </summary>
        private IList<DP.Header> ParseData(string data)
        {
            var rows = data.Split('\r');
            return rows.Select((x, i) =>
            {
                var wide = x.Contains("&w");
                var bold = x.Contains("&b");
                var center = x.Contains("&c");
                var underline = x.Contains("&u");
                var high = x.Contains("&h");
                var italic = x.Contains("&i");
                var text = x.Replace("&w", string.Empty)
                            .Replace("&b", string.Empty)
                            .Replace("&c", string.Empty)
                            .Replace("&u", string.Empty)
                            .Replace("&h", string.Empty)
                            .Replace("&i", string.Empty)
                            .Replace("&&", "&");

                return new DP.Header
                {
                    Wide = wide,
                    Bold = bold,
                    Center = center,
                    Underline = underline,
                    High = high,
                    Italic = italic,
                    Description = text
                };
            }).ToList();
        }

        public IList<DP.Header> Header { get; private set; }
    }
}
