using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace Ellenia.Core.Gui.Scanner
{
    /// <summary>
    /// The first scanner attached: a scan is a JPEG at the given resolution and quality (0-100).
    /// </summary>
    public class Scanner : IScanner
    {
        public bool IsReady()
        {
            // Looks the device up on each call; nothing is kept between calls.
            return ScannerDevice.ScannerDevice.Find() != null;
        }

        public byte[] ScanDocument(int dpi, long quality)
        {
            var device = ScannerDevice.ScannerDevice.Find();
            // No scanner gives null, not an exception.
            if (device == null)
                return null;

            using (var page = device.Scan(dpi))
            using (var stream = new MemoryStream())
            {
                var encoder = ImageCodecInfo.GetImageEncoders().First(x => x.FormatID == ImageFormat.Jpeg.Guid);
                var parameters = new EncoderParameters(1);
                // Quality is passed as a long, the value type the JPEG encoder expects for this
                // parameter.
                parameters.Param[0] = new EncoderParameter(Encoder.Quality, quality);
                page.Save(stream, encoder, parameters);
                return stream.ToArray();
            }
        }
    }
}
