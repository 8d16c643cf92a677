using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Ellenia.Core.Gui.Extensions;
using MessageBox = Ellenia.Core.Gui.Model.Base.MessageBox;

namespace Ellenia.Core.Gui.SignaturePad
{
    /// <summary>
    /// Shows what is signed on the pad, with buttons to clear it and to accept it. The signature
    /// stays readable after the pad is stopped.
    /// </summary>
    public class WacomSignatureHost : UserControl
    {
        private readonly WacomSignaturePad _pad = new WacomSignaturePad();
        private readonly System.Windows.Controls.Image _preview = new System.Windows.Controls.Image { Height = 150 };
        private Parameters _defaultParameters = new Parameters { PenSize = 1 };
        private Bitmap _signature;

        public WacomSignatureHost()
        {
            var clear = new Button { Content = "Wyczyść", Margin = new Thickness(2) };
            clear.Click += (s, e) =>
            {
                // Clearing withdraws an earlier acceptance, even when the pad is not connected.
                IsSignatureAccepted = false;
                if (_pad.IsConnected) _pad.ResetScreen();
            };
            var accept = new Button { Content = "Akceptuj", Margin = new Thickness(2) };
            accept.Click += (s, e) => IsSignatureAccepted = true;

            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(clear);
            buttons.Children.Add(accept);
            var panel = new StackPanel();
            panel.Children.Add(new Border { BorderThickness = new Thickness(1), BorderBrush = System.Windows.Media.Brushes.Gray, Child = _preview });
            panel.Children.Add(buttons);
            Content = panel;

            // The pad raises SignatureChanged on the library's thread. BeginInvoke moves the
            // preview update to the UI thread without waiting for it.
            _pad.SignatureChanged += (s, e) => Dispatcher.BeginInvoke((Action)ShowSignature);
        }

        public ISignaturePad SignaturePad => _pad;

        public bool IsSignatureAccepted { get; private set; }

        public void SetDefaultParameters(Parameters parameters)
        {
            _defaultParameters = parameters;
        }

        /// <summary>
        /// A null parameters uses the defaults. A connection error is shown to the user, not
        /// thrown.
        /// </summary>
        public void Start(Parameters parameters)
        {
            try
            {
                IsSignatureAccepted = false;
                _pad.Connect(parameters ?? _defaultParameters);
            }
            catch (Exception ex)
            {
                MessageBox.ShowError("Nie można połączyć się z tabletem do podpisu.", ex);
            }
        }

        /// <summary>Keeps the signature and disconnects; resetScreen clears the pad first.</summary>
        public void Stop(bool resetScreen = true)
        {
            if (!_pad.IsConnected) return;
            // The copy is taken before any reset or disconnect, so GetSignature still returns it
            // after the pad is stopped.
            _signature = _pad.GetSignatureBitmap();
            if (resetScreen) _pad.ResetScreen();
            _pad.Disconnect();
        }

        public Bitmap GetSignature()
        {
            // Returns null when the pad was never stopped while connected.
            return _pad.IsConnected ? _pad.GetSignatureBitmap() : _signature;
        }

        private void ShowSignature()
        {
            var bitmap = _pad.GetSignatureBitmap();
            if (bitmap == null) return;
            var image = new BitmapImage();
            // The bitmap goes through PNG bytes to become a WPF image source.
            image.LoadFrom(bitmap.ToBytes());
            _preview.Source = image;
        }
    }
}
