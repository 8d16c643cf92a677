using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Ellenia.Core.Gui.SignaturePad
{
    /// <summary>
    /// A Wacom STU pad through the wgssSTU library: the pen's strokes are drawn on a bitmap of
    /// the pad's screen size, scaled from tablet coordinates.
    /// </summary>
    public class WacomSignaturePad : ISignaturePad
    {
        private wgssSTU.Tablet _tablet;
        private wgssSTU.ICapability _capability;
        private Bitmap _bitmap;
        private Point? _last;
        private int _penSize = 1;

        /// <summary>Raised, on the library's thread, after each stroke drawn.</summary>
        public event EventHandler SignatureChanged;

        public bool IsConnected => _tablet != null && _tablet.isConnected();

        public ConnectInfo Connect(Parameters parameters)
        {
            var devices = new wgssSTU.UsbDevices();
            if (devices.Count == 0)
                throw new Exception("Nie znaleziono podłączonego tabletu do podpisu.");

            var tablet = new wgssSTU.Tablet();
            // Always the first device found. A nonzero result is the library's error code.
            var error = tablet.usbConnect(devices[0], true);
            if (error != 0)
                throw new Exception($"Błąd połączenia z tabletem do podpisu (kod {error}).");

            _tablet = tablet;
            // _capability must be set before the pen handler is attached, because OnPenData scales
            // with it.
            _capability = tablet.getCapability();
            // The pen is at least 1 pixel wide, even for a zero or negative PenSize.
            _penSize = Math.Max(1, parameters?.PenSize ?? 1);
            _tablet.onPenData += OnPenData;
            // Builds the first blank bitmap, so pen data always has something to draw on.
            ResetScreen();
            return new ConnectInfo { ModelName = tablet.getInformation().modelName };
        }

        public void Disconnect()
        {
            if (_tablet == null) return;
            _tablet.onPenData -= OnPenData;
            _tablet.disconnect();
            _tablet = null;
        }

        public void ResetScreen()
        {
            _tablet?.setClearScreen();
            _last = null;
            if (_capability != null)
            {
                // The bitmap has the pad's screen size in pixels, not its tablet resolution.
                _bitmap = new Bitmap(_capability.screenWidth, _capability.screenHeight);
                using (var g = Graphics.FromImage(_bitmap))
                    g.Clear(Color.White);
            }
            SignatureChanged?.Invoke(this, EventArgs.Empty);
        }

        public Bitmap GetSignatureBitmap()
        {
            // Returns a copy taken under the same lock as drawing, so the caller never sees a
            // stroke half drawn.
            lock (this)
                return _bitmap == null ? null : new Bitmap(_bitmap);
        }

        private void OnPenData(wgssSTU.IPenData pen)
        {
            // Tablet coordinates are scaled to screen pixels, multiplying first so the integer
            // division loses less. E.g. x 4800 of a maximum of 9600 on an 800-pixel screen gives
            // 400.
            var point = new Point(pen.x * _capability.screenWidth / _capability.tabletMaxX, pen.y * _capability.screenHeight / _capability.tabletMaxY);
            // No pen pressure ends the stroke, so the next touch starts a new line instead of
            // joining this one.
            if (pen.sw == 0)
            {
                _last = null;
                return;
            }
            lock (this)
                using (var g = Graphics.FromImage(_bitmap))
                using (var p = new Pen(Color.Black, _penSize) { StartCap = LineCap.Round, EndCap = LineCap.Round })
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    // The first point of a stroke has no previous point and is drawn as a dot.
                    g.DrawLine(p, _last ?? point, point);
                }
            _last = point;
            SignatureChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
