using System;
using System.Linq;

namespace Ellenia.Core.Gui.FiscalPrinter
{
    public static class Regulations
    {
        /// <summary>
        /// The technical-zero symbol is empty or one of the device's rate letters A to G.
        /// </summary>
        public static void Validate(string technicalZero)
        {
            if (!string.IsNullOrEmpty(technicalZero) && !new[] { "A", "B", "C", "D", "E", "F", "G" }.Contains(technicalZero))
                throw new Exception(string.Format("Nieprawidłowy symbol stawki zera technicznego '{0}'", technicalZero));
        }
    }
}
