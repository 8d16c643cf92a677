/*
 * Reports whether a scanner is ready and scans a document at a given dpi and quality into a byte
 * array.
 */
namespace Ellenia.Core.Gui.Scanner
{
    public interface IScanner
    {
        bool IsReady();
        byte[] ScanDocument(int dpi, long quality);
    }
}
