/*
 * Controls a signature pad: it connects with Parameters and gets ConnectInfo back, resets the
 * screen, returns the signature as a Bitmap, and disconnects.
 */
using System.Drawing;

namespace Ellenia.Core.Gui.SignaturePad
{
    public interface ISignaturePad
    {
        bool IsConnected { get; }

        ConnectInfo Connect(Parameters parameters);

        void Disconnect();

        void ResetScreen();

        Bitmap GetSignatureBitmap();
    }
}
