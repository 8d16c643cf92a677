/*
 * Returns a picture as JPEG bytes, taken from the camera view when the global WebCamera setting is
 * on and otherwise from an image file the user picks. Files over 1 MB are refused with a message,
 * and images wider than 400 pixels are scaled down with their aspect ratio kept before encoding.
 * Null comes back when the camera view's Show returns false, the file dialog is not confirmed, or
 * the file is too large.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using Ellenia.Core.Gui.Camera;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Extensions;
using Ellenia.Pawnshop.Gui.Model;
using Microsoft.Win32;
using ImageSource = System.Windows.Media.ImageSource;
using MessageBox = Ellenia.Core.Gui.Model.Base.MessageBox;

namespace Ellenia.Pawnshop.Gui.Helpers
{
    public class PictureHelper
    {
        public static byte[] GetPicture(Window view)
        {
            if (Global.Settings.WebCamera)
            {
                var vm = new CameraViewModel();
                if (!vm.Show()) return null;
                // If Show succeeds but produces no data, control falls through to the file dialog.
                if (vm.Data != null)
                    return vm.Data;
            }

            var fileDialog = new OpenFileDialog
            {
                Filter = @"Pliki obrazów (*.png,*.jpg)|*.png;*.jpg",
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonPictures),
            };

            if (!fileDialog.ShowDialog(view).GetValueOrDefault()) return null;

            var fileInfo = new FileInfo(fileDialog.FileName);
            // The size on disk is checked before decoding; 1048576 bytes is exactly 1 MB.
            if (fileInfo.Length > 1048576)
            {
                MessageBox.ShowMessage("Wybrane zdjęcie ma za duży rozmiar, maksymalny rozmiar to 1 MB!", true);
                return null;
            }

            var bitmap = new BitmapImage(new Uri(fileDialog.FileName));
            bitmap.Freeze();

            var maxWidth = 400;
            // Multiplying before dividing keeps integer precision, so 1600×1200 becomes
            // 400×(400·1200/1600) = 400×300.
            var resizedImage = bitmap.PixelWidth > maxWidth ?
                CreateResizedImage(bitmap, maxWidth, maxWidth * bitmap.PixelHeight / bitmap.PixelWidth, 1) :
                (BitmapSource)bitmap;

            using (var stream = new MemoryStream())
            {
                new JpegBitmapEncoder
                {
                    Frames =
                    {
                        BitmapFrame.Create(resizedImage)
                    }
                }.Save(stream);

                return stream.ToArray();
            }
        }

        /// <summary>
        /// The picture drawn at width × height pixels, inset by margin on every side.
        /// </summary>
        private static BitmapSource CreateResizedImage(ImageSource source, int width, int height, int margin)
        {
            // For 400×300 with margin 1, the picture fills a 398×298 rectangle at (1,1), leaving a
            // one-pixel border around it.
            var rect = new Rect(margin, margin, width - margin * 2, height - margin * 2);
            var group = new System.Windows.Media.DrawingGroup();
            System.Windows.Media.RenderOptions.SetBitmapScalingMode(group, System.Windows.Media.BitmapScalingMode.HighQuality);
            group.Children.Add(new System.Windows.Media.ImageDrawing(source, rect));

            var visual = new System.Windows.Media.DrawingVisual();
            using (var context = visual.RenderOpen())
                context.DrawDrawing(group);

            // At 96 DPI, device-independent units equal pixels, so the rectangle above maps
            // one-to-one onto the bitmap.
            var resized = new RenderTargetBitmap(width, height, 96, 96, System.Windows.Media.PixelFormats.Default);
            resized.Render(visual);
            return resized;
        }
    }
}
