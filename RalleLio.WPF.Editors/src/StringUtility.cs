using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Maps between an editor's displayed text and its value string. The value string holds the
    /// value characters of the text in order: every digit, and the first decimal separator
    /// (written as '.') when the format has one. Group separators, currency and percent symbols,
    /// signs and brackets are not value characters. For example "$1,234.50" with "." gives
    /// "1234.50"; "1 234,50 zł" with "," gives "1234.50".
    /// </summary>
    public static class StringUtility
    {
        /// <summary>One value character: where it stands in the text and how many characters it spans.</summary>
        private struct ValueChar
        {
            public int Index;
            public int Length;
            public char Char;
        }

        private static List<ValueChar> Tokenize(string text, string separator, bool hasSeparator)
        {
            List<ValueChar> result = new List<ValueChar>();
            if (string.IsNullOrEmpty(text)) return result;
            bool separatorSeen = false;
            int i = 0;
            while (i < text.Length)
            {
                if (char.IsDigit(text[i]))
                {
                    result.Add(new ValueChar { Index = i, Length = 1, Char = text[i] });
                    i++;
                }
                else if (hasSeparator && !separatorSeen && !string.IsNullOrEmpty(separator)
                         && string.CompareOrdinal(text, i, separator, 0, separator.Length) == 0)
                {
                    result.Add(new ValueChar { Index = i, Length = separator.Length, Char = '.' });
                    separatorSeen = true;
                    i += separator.Length;
                }
                else
                {
                    i++;
                }
            }
            return result;
        }

        /// <summary>Returns the value string of a text.</summary>
        public static string GetValueString(string text, string separator, bool hasSeparator)
        {
            StringBuilder sb = new StringBuilder();
            foreach (ValueChar c in Tokenize(text, separator, hasSeparator)) sb.Append(c.Char);
            return sb.ToString();
        }

        /// <summary>
        /// Returns the number of value characters before the '.' of a value string (its length
        /// when it has none). The first argument is not used.
        /// </summary>
        public static int GetDigitsToSeparator(int digitsToSeparator, string valueString)
        {
            if (valueString == null) return 0;
            int index = valueString.IndexOf('.');
            return index < 0 ? valueString.Length : index;
        }

        /// <summary>
        /// Tells whether a value-string position lies in the integer part (up to and including the
        /// place just before '.') or in the fraction.
        /// </summary>
        public static InsertType GetInsertTypeByPositionInValue(int position, string separator, string text, bool hasSeparator)
        {
            string valueString = GetValueString(text, separator, hasSeparator);
            int index = valueString.IndexOf('.');
            if (index < 0 || position <= index) return InsertType.BeforeSeparator;
            return InsertType.AfterSeparator;
        }

        /// <summary>Returns the value-string position of a text position: the value characters before it.</summary>
        public static int GetSelectionInValue(int textPosition, string text, string separator, bool hasSeparator)
        {
            int count = 0;
            foreach (ValueChar c in Tokenize(text, separator, hasSeparator))
            {
                if (c.Index >= textPosition) break;
                count++;
            }
            return count;
        }

        /// <summary>Returns how many value characters lie in the text range [start, start + length).</summary>
        public static int GetSelectionLengthInValue(int start, int length, string text, string separator)
        {
            int count = 0;
            int end = start + length;
            foreach (ValueChar c in Tokenize(text, separator, true))
            {
                if (c.Index >= start && c.Index < end) count++;
            }
            return count;
        }

        /// <summary>
        /// Returns the text position of a value-string position: just before that value character,
        /// or just after the last one when the position is past the end.
        /// </summary>
        public static int GetSelectionPositionFromValuePosition(int valuePosition, string text, string separator, bool hasSeparator)
        {
            List<ValueChar> chars = Tokenize(text, separator, hasSeparator);
            if (chars.Count == 0) return text == null ? 0 : text.Length;
            if (valuePosition <= 0) return chars[0].Index;
            if (valuePosition < chars.Count) return chars[valuePosition].Index;
            ValueChar last = chars[chars.Count - 1];
            return last.Index + last.Length;
        }

        /// <summary>Returns the decimal separator of currency amounts in the culture.</summary>
        public static string GetCurrencySeparator(CultureInfo culture)
        {
            return (culture ?? CultureInfo.CurrentCulture).NumberFormat.CurrencyDecimalSeparator;
        }

        /// <summary>Returns the decimal separator of percentages in the culture.</summary>
        public static string GetPercentageSeparator(CultureInfo culture)
        {
            return (culture ?? CultureInfo.CurrentCulture).NumberFormat.PercentDecimalSeparator;
        }

        /// <summary>Returns the decimal separator of plain numbers in the culture.</summary>
        public static string GetDecimalSeparator(CultureInfo culture)
        {
            return (culture ?? CultureInfo.CurrentCulture).NumberFormat.NumberDecimalSeparator;
        }

        /// <summary>
        /// Removes the value characters [start, start + length) from a value string. The '.' is
        /// kept; each fraction digit removed is made up by a '0' at the end, so the number of
        /// decimals stays; an integer part left empty becomes "0" and leading zeros go. For
        /// example removing 5 characters at position 1 of "1234.56" gives "1.60".
        /// </summary>
        public static string RemoveValueChars(string valueString, int start, int length)
        {
            if (string.IsNullOrEmpty(valueString)) return "0";
            if (start < 0) { length += start; start = 0; }
            if (length <= 0 || start >= valueString.Length) return NormalizeIntegerPart(valueString);
            int end = Math.Min(valueString.Length, start + length);
            int dot = valueString.IndexOf('.');
            StringBuilder sb = new StringBuilder();
            int zeros = 0;
            for (int i = 0; i < valueString.Length; i++)
            {
                bool removed = i >= start && i < end && valueString[i] != '.';
                if (!removed) sb.Append(valueString[i]);
                else if (dot >= 0 && i > dot) zeros++;
            }
            sb.Append('0', zeros);
            return NormalizeIntegerPart(sb.ToString());
        }

        /// <summary>Gives the integer part at least one digit and no leading zeros: "007.5" gives "7.5", ".5" gives "0.5".</summary>
        public static string NormalizeIntegerPart(string valueString)
        {
            if (string.IsNullOrEmpty(valueString)) return "0";
            int dot = valueString.IndexOf('.');
            string integer = dot < 0 ? valueString : valueString.Substring(0, dot);
            string rest = dot < 0 ? string.Empty : valueString.Substring(dot);
            integer = integer.TrimStart('0');
            if (integer.Length == 0) integer = "0";
            return integer + rest;
        }
    }
}
