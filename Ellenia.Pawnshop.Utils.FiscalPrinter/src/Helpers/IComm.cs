/*
 * Abstracts a disposable byte transport, either a serial COM port (0) or TCP (1), that is opened
 * and then written or read as a whole buffer or a single byte.
 */
using System;

namespace Ellenia.Core.Gui.FiscalPrinter.Helpers
{
    public enum Type
    {
        COM = 0,
        TCP = 1
    }

    public interface IComm : IDisposable
    {
        Type Type { get; }

        void Open();

        void Write(byte[] data);

        byte[] Read();

        int ReadByte();
    }
}
