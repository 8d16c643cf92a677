namespace Ellenia.Core.Gui.FiscalPrinter
{
    /// <summary>
    /// One line of the receipt header with its print attributes.
    /// </summary>
    public class Header
    {
        public bool Wide { get; set; }
        public bool Bold { get; set; }
        public bool Center { get; set; }
        public bool Underline { get; set; }
        public bool High { get; set; }
        public bool Italic { get; set; }
        public string Description { get; set; }
    }
}
