/*
 * Carries one payment's integer type code, name and decimal amount, with setters that perform no
 * validation.
 */
using System;

namespace Ellenia.Core.Gui.FiscalPrinter
{
    public class PaymentItem
    {
        public int Type { get; set; }
        public string Name { get; set; }
        public decimal Amount { get; set; }
    }
}
