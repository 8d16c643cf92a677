/*
 * Converts WPF colors to HTML-style strings and back. ToHtml returns a name for fifteen colors it
 * tests by equality, otherwise "#RRGGBB" with alpha dropped. FromHtml accepts "#RRGGBB", "#RGB" or
 * "#AARRGGBB", always gives opaque results, and returns an all-zero Color for other text,
 * including the names ToHtml produces.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace RalleLio.WPF.Controls
{
    public class ColorUtility
    {
        /// <summary>
        /// Each named test needs an exact match on all four channels, alpha included.
        /// </summary>
        public static string ToHtml(Color c)
        {
            string result = string.Empty;

            if (c.Equals(Colors.Black))
            {
                return "Black";
            }
            else if (c.Equals(Colors.Blue))
            {
                return "Blue";
            }
            else if (c.Equals(Colors.Brown))
            {
                return "Brown";
            }
            else if (c.Equals(Colors.Cyan))
            {
                return "Cyan";
            }
            else if (c.Equals(Colors.DarkGray))
            {
                return "DarkGray";
            }
            else if (c.Equals(Colors.Gray))
            {
                return "Gray";
            }
            else if (c.Equals(Colors.Green))
            {
                return "Green";
            }
            else if (c.Equals(Colors.LightGray))
            {
                return "LightGray";
            }
            else if (c.Equals(Colors.Magenta))
            {
                return "Magenta";
            }
            else if (c.Equals(Colors.Orange))
            {
                return "Orange";
            }
            else if (c.Equals(Colors.Purple))
            {
                return "Purple";
            }
            else if (c.Equals(Colors.Red))
            {
                return "Red";
            }
            else if (c.Equals(Colors.Transparent))
            {
                return "Transparent";
            }
            else if (c.Equals(Colors.White))
            {
                return "White";
            }
            else if (c.Equals(Colors.Yellow))
            {
                return "Yellow";
            }

            // This is reached only when no named test matched, so a half-transparent red (A=128,
            // R=255, G=0, B=0) fails the Red test and comes out as "#FF0000", losing its alpha.
            result = "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");

            return result;
        }

        public static Color FromHtml(string htmlColor)
        {
            // Left unchanged, this all-zero color is the result for any input the checks below
            // reject.
            Color val = new Color();
            // An eight-digit "#AARRGGBB" loses the leading "#" and the two alpha digits, so "#80FF8800"
            // becomes "FF8800"; the "#" is put back next.
            if (htmlColor.Length == 9 && htmlColor[0] == '#')
            {
                htmlColor = htmlColor.Substring(3);
                htmlColor = htmlColor.Insert(0, "#");
            }

            // The length test keeps the index from failing on an empty string; a null argument
            // already fails on Length above.
            if (htmlColor.Length > 0 && htmlColor[0] == '#')
            {
                if (htmlColor.Length == 7 || htmlColor.Length == 4)
                {
                    if (htmlColor.Length == 7)
                    {
                        // Alpha is fixed at 255; a non-hex pair makes Convert.ToInt32 throw a
                        // FormatException instead of returning the default.
                        val = Color.FromArgb(255, (byte)Convert.ToInt32(htmlColor.Substring(1, 2), 16),
                            (byte)Convert.ToInt32(htmlColor.Substring(3, 2), 16),
                            (byte)Convert.ToInt32(htmlColor.Substring(5, 2), 16));
                    }
                    else
                    {
                        // Each short-form digit is doubled, so "#F80" becomes "FF", "88", "00",
                        // that is 255, 136, 0.
                        string r = Char.ToString(htmlColor[1]);
                        string g = Char.ToString(htmlColor[2]);
                        string b = Char.ToString(htmlColor[3]);
                        val = Color.FromArgb(255, (byte)Convert.ToInt32(r + r, 16),
                            (byte)Convert.ToInt32(g + g, 16),
                            (byte)Convert.ToInt32(b + b, 16));
                    }
                }
            }
            return val;
        }
    }
}
