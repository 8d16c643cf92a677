namespace Ellenia.Core.Gui.FiscalPrinter
{
    /// <summary>
    /// The printer's status and VAT rates, read with one query.
    /// </summary>
    public class CashInfo
    {
        public PrinterStatus Status { get; set; }
        public VatRates VatRates { get; set; }
    }
}
