/*
 * Declares a disposable barcode reader that reports received data through an event.
 */
using System;

namespace Ellenia.Core.Gui.Barcode
{
    public interface IBarcodeReader : IDisposable
    {
        event EventHandler<DataReceivedArgs> DataReceived;
    }
}
