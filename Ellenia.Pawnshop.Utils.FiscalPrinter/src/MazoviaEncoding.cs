using System.Text;

namespace Ellenia.Core.Gui.FiscalPrinter
{
    /// <summary>
    /// The Mazovia code page the printer speaks: ASCII below 0x80, code page 437 above it with the
    /// Polish letters in place of some of its signs. One byte is one character, so every byte
    /// (0x0E and 0xFF among them) comes back unchanged from GetBytes(GetString(bytes)).
    /// </summary>
    public class MazoviaEncoding : Encoding
    {
        private const string Upper =
            "ÇüéâäàąçêëèïîćÄĄ" +
            "ĘęłôöĆûùŚÖÜ¢Ł¥śƒ" +
            "ŹŻóÓńŃźż¿⌐¬½¼¡«»" +
            "░▒▓│┤╡╢╖╕╣║╗╝╜╛┐" +
            "└┴┬├─┼╞╟╚╔╩╦╠═╬╧" +
            "╨╤╥╙╘╒╓╫╪┘┌█▄▌▐▀" +
            "αßΓπΣσµτΦΘΩδ∞φε∩" +
            "≡±≥≤⌠⌡÷≈°∙·√ⁿ²■\u00A0";

        public override int GetByteCount(char[] chars, int index, int count)
        {
            return count;
        }

        /// <summary>
        /// A character the code page lacks becomes '?'.
        /// </summary>
        public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
        {
            for (int i = 0; i < charCount; i++)
            {
                var c = chars[charIndex + i];
                var upper = Upper.IndexOf(c);
                bytes[byteIndex + i] = c < 0x80 ? (byte)c : upper >= 0 ? (byte)(0x80 + upper) : (byte)'?';
            }
            return charCount;
        }

        public override int GetCharCount(byte[] bytes, int index, int count)
        {
            return count;
        }

        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
        {
            for (int i = 0; i < byteCount; i++)
            {
                var b = bytes[byteIndex + i];
                chars[charIndex + i] = b < 0x80 ? (char)b : Upper[b - 0x80];
            }
            return byteCount;
        }

        public override int GetMaxByteCount(int charCount)
        {
            return charCount;
        }

        public override int GetMaxCharCount(int byteCount)
        {
            return byteCount;
        }
    }
}
