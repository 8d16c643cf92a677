/*
 * A dialog for serial-port settings. Show loads the current baud rate, data bits, stop bits,
 * parity and handshake, given as ints, and then opens the dialog. The dialog picks from the lists
 * of allowed values exposed here, and the chosen values are read back from the *Value properties
 * afterwards.
 */
using System;
using System.IO.Ports;
using System.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View.FiscalPrinter;

namespace Ellenia.Core.Gui.Model.FiscalPrinter
{
    public class PortParametersModel : DialogModel
    {
        public PortParametersModel()
          : base(new PortParametersView())
        { }

        public bool Show(int baudRate, int dataBits, int stopBits, int parity, int handshake)
        {
            // All values are set before Show so the dialog opens with them selected.
            BaudRateValue = baudRate;
            DataBitsValue = dataBits;
            // Plain casts to the System.IO.Ports enums: an int with no matching member is kept as
            // it is, not rejected.
            StopBitsValue = (StopBits)stopBits;
            ParityValue = (Parity)parity;
            HandshakeValue = (Handshake)handshake;
            return Show();
        }

        public int[] BaudRateValues
        {
            // A new array is built on each read: six rates from 4800 to 115200.
            get { return new[] { 4800, 9600, 19200, 38400, 57600, 115200 }; }
        }

        private int _baudRateValue;
        public int BaudRateValue
        {
            get { return _baudRateValue; }
            set { SetProperty(ref _baudRateValue, value, () => BaudRateValue); }
        }

        public int[] DataBitsValues
        {
            // Character sizes from 5 to 8 bits.
            get { return new[] { 5, 6, 7, 8 }; }
        }

        private int _dataBitsValue;
        public int DataBitsValue
        {
            get { return _dataBitsValue; }
            set { SetProperty(ref _dataBitsValue, value, () => DataBitsValue); }
        }

        public StopBits[] StopBitsValues
        {
            // Lists every member of the enum, None included; the parity and handshake lists are
            // built the same way.
            get { return Enum.GetValues(typeof (StopBits)).OfType<StopBits>().ToArray(); }
        }

        private StopBits _stopBitsValue;
        public StopBits StopBitsValue
        {
            get { return _stopBitsValue; }
            set { SetProperty(ref _stopBitsValue, value, () => StopBitsValue); }
        }

        public Parity[] ParityValues
        {
            get { return Enum.GetValues(typeof(Parity)).OfType<Parity>().ToArray(); }
        }

        private Parity _parityValue;
        public Parity ParityValue
        {
            get { return _parityValue; }
            set { SetProperty(ref _parityValue, value, () => ParityValue); }
        }

        public Handshake[] HandshakeValues
        {
            get { return Enum.GetValues(typeof(Handshake)).OfType<Handshake>().ToArray(); }
        }

        private Handshake _handshakeValue;
        public Handshake HandshakeValue
        {
            get { return _handshakeValue; }
            set { SetProperty(ref _handshakeValue, value, () => HandshakeValue); }
        }
    }
}
