// Stand-in for a Wacom STU signature pad on USB and the wgssSTU library that talks to it, as far
// as Core.Gui's WacomSignaturePad uses them. One pad is attached: model "STU-530 (zastępczy)",
// a 800 x 480 screen over tablet coordinates 0..9600 x 0..6000. It sends no pen data by itself;
// penData(sw, x, y) plays one pen report, as the pad's pen would, to onPenData.
using System;
using System.Collections;
using System.Collections.Generic;

namespace wgssSTU
{
    public interface IUsbDevice
    {
        ushort idProduct { get; }
    }

    public interface IPenData
    {
        /// <summary>Pen switch: non-zero while the pen touches the pad.</summary>
        byte sw { get; }
        ushort x { get; }
        ushort y { get; }
    }

    public interface IInformation
    {
        string modelName { get; }
    }

    public interface ICapability
    {
        ushort tabletMaxX { get; }
        ushort tabletMaxY { get; }
        ushort screenWidth { get; }
        ushort screenHeight { get; }
    }

    public delegate void ITabletEvents2_onPenDataEventHandler(IPenData pPenData);

    /// <summary>The pads attached on USB.</summary>
    public class UsbDevices : IEnumerable<IUsbDevice>
    {
        private readonly List<IUsbDevice> _devices = new List<IUsbDevice> { new Device() };

        public int Count => _devices.Count;

        public IUsbDevice this[int index] => _devices[index];

        public IEnumerator<IUsbDevice> GetEnumerator() => _devices.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private class Device : IUsbDevice
        {
            public ushort idProduct => 0x00A5;
        }
    }

    /// <summary>One connection to a pad.</summary>
    public class Tablet
    {
        private bool _connected;

        public event ITabletEvents2_onPenDataEventHandler onPenData;

        /// <summary>Connects to the pad; gives 0 when connected, otherwise an error code.</summary>
        public int usbConnect(IUsbDevice device, bool exclusiveLock)
        {
            _connected = device != null;
            return _connected ? 0 : 1;
        }

        public bool isConnected() => _connected;

        public void disconnect() => _connected = false;

        public IInformation getInformation() => new Information();

        public ICapability getCapability() => new Capability();

        /// <summary>Clears the pad's screen.</summary>
        public void setClearScreen()
        {
        }

        /// <summary>Plays one pen report while connected.</summary>
        public void penData(byte sw, ushort x, ushort y)
        {
            if (_connected)
                onPenData?.Invoke(new PenData { sw = sw, x = x, y = y });
        }

        private class Information : IInformation
        {
            public string modelName => "STU-530 (zastępczy)";
        }

        private class Capability : ICapability
        {
            public ushort tabletMaxX => 9600;
            public ushort tabletMaxY => 6000;
            public ushort screenWidth => 800;
            public ushort screenHeight => 480;
        }

        private class PenData : IPenData
        {
            public byte sw { get; set; }
            public ushort x { get; set; }
            public ushort y { get; set; }
        }
    }
}
