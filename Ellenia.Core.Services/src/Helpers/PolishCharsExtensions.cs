/*
 * Replaces Polish letters by position lookup in two aligned strings, leaving every other character
 * unchanged.
 */
using System.Text;

namespace Ellenia.Core.Services.Helpers
{
    public static class PolishCharsExtensions
    {
        /// <summary>
        /// Both strings must stay equal in length and order: 'ł' at index 3 here maps to Latin[3],
        /// 'l'.
        /// </summary>
        private const string Polish = "ąćęłńóśźżĄĆĘŁŃÓŚŹŻ";
        private const string Latin = "acelnoszzACELNOSZZ";

        /// <summary>
        /// Replaces the Polish letters with their Latin base letters.
        /// </summary>
        public static string ReplacePolishChars(this string text)
        {
            var result = new StringBuilder(text);
            for (int i = 0; i < result.Length; i++)
            {
                int index = Polish.IndexOf(result[i]);
                if (index >= 0)
                    result[i] = Latin[index];
            }
            return result.ToString();
        }
    }
}
