namespace Ellenia.Core.Gui.FiscalPrinter
{
    /// <summary>
    /// One sold line. A name longer than a receipt line allows goes on in the line's description.
    /// </summary>
    public class ReceiptItem
    {
        private const int NameLength = 40;
        private const int DescLength = 35;

        public string Name { get; set; }
        public string Unit { get; set; }
        public decimal Quantity { get; set; }
        public decimal Price { get; set; }
        public decimal VAT { get; set; }
        public bool TechnicalZero { get; set; }

        public decimal Total
        {
            get { return Price * Quantity; }
        }

        public string GetName()
        {
            return GetName(NameLength);
        }

        public string GetName(int max)
        {
            return Name == null || Name.Length <= max ? Name : Name.Substring(0, max);
        }

        /// <summary>
        /// indexName gets the rest of a name longer than max, or null.
        /// </summary>
        public string GetName(int max, out string indexName)
        {
            indexName = GetDesc(max, DescLength);
            return GetName(max);
        }

        public string GetDesc()
        {
            return GetDesc(NameLength, DescLength);
        }

        /// <summary>
        /// The part of the name after its first nameLength characters, cut to descLength; null when
        /// the name fits.
        /// </summary>
        public string GetDesc(int nameLength, int descLength)
        {
            if (Name == null || Name.Length <= nameLength)
                return null;
            var desc = Name.Substring(nameLength);
            return desc.Length <= descLength ? desc : desc.Substring(0, descLength);
        }
    }
}
