// Stand-in for a document scanner attached to this machine, as far as Core.Gui's Scanner uses
// it. One scanner is attached; a scan gives a white A4 page at the asked resolution, marked
// "Skan zastępczy" and the time in its top left corner.
using System;
using System.Drawing;

namespace ScannerDevice
{
    public class ScannerDevice
    {
        /// <summary>The first scanner attached, or null when there is none.</summary>
        public static ScannerDevice Find() => new ScannerDevice();

        public Bitmap Scan(int dpi)
        {
            var page = new Bitmap((int)(8.27 * dpi), (int)(11.69 * dpi));
            page.SetResolution(dpi, dpi);
            using (var g = Graphics.FromImage(page))
            {
                g.Clear(Color.White);
                g.DrawString("Skan zastępczy " + DateTime.Now, SystemFonts.DefaultFont, Brushes.Black, dpi / 2f, dpi / 2f);
            }
            return page;
        }
    }
}
