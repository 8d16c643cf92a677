namespace Ellenia.Core.Gui.Reports
{
    /// <summary>
    /// One generated document's content, with a flag for whether a page break follows it when
    /// documents are joined.
    /// </summary>
    public class DocData
    {
        public byte[] Bytes { get; set; }
        public bool PageBreak { get; set; }
    }
}
