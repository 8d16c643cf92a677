/*
 * Tests a bitmap for content, encodes a bitmap as PNG bytes, and loads a WPF image from image-file
 * bytes.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace Ellenia.Core.Gui.Extensions
{
    public static class ImageExtensions
    {
        /// <summary>True when every pixel is white or transparent.</summary>
        public static bool IsBlank(this Bitmap bitmap)
        {
            for (var x = 0; x < bitmap.Width; x++)
                for (var y = 0; y < bitmap.Height; y++)
                {
                    var c = bitmap.GetPixel(x, y);
                    // A fully transparent pixel counts as blank whatever its colour; any other
                    // pixel must be pure white. Every pixel goes through GetPixel.
                    if (c.A != 0 && (c.R != 255 || c.G != 255 || c.B != 255))
                        return false;
                }
            return true;
        }

        /// <summary>The bitmap as PNG.</summary>
        public static byte[] ToBytes(this Bitmap bitmap)
        {
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>Loads the image from the bytes of an image file.</summary>
        public static void LoadFrom(this BitmapImage image, byte[] data)
        {
            image.BeginInit();
            // OnLoad decodes the whole stream during EndInit, so afterwards the image no longer
            // needs the stream; it must be set between BeginInit and EndInit.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.StreamSource = new MemoryStream(data);
            image.EndInit();
        }
    }
}
