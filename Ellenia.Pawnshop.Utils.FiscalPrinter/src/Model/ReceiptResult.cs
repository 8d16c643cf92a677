namespace Ellenia.Core.Gui.FiscalPrinter
{
    /// <summary>
    /// Plain data holder; the members default to null and false.
    /// </summary>
    public class ReceiptResult
    {
        public string ReceiptNo { get; set; }
        public bool NipPrinted { get; set; }
    }
}
