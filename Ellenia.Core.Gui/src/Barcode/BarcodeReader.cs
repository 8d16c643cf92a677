/*
 * Opens a serial-port barcode scanner and hands each scan to the UI as trimmed text. The
 * constructor captures the creating thread's SynchronizationContext, then opens the port with
 * retries and only then subscribes to its DataReceived event. Scans read on the port's worker
 * thread are posted back to that captured context before DataReceived is raised. Get and Release
 * manage one shared instance through a static field, so a later Get reuses the port opened first
 * until Release disposes it.
 */
using log4net;
using System;
using System.IO.Ports;
using System.Threading;

namespace Ellenia.Core.Gui.Barcode
{
    public class DataReceivedArgs : EventArgs
    {
        /// <summary>
        /// Internal, so only this assembly creates these arguments; the reader passes text that is
        /// already trimmed.
        /// </summary>
        internal DataReceivedArgs(string data)
        {
            Data = data;
        }

        public string Data { get; private set; }
    }

    public class BarcodeReader : IBarcodeReader, IDisposable
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(BarcodeReader));
        /// <summary>
        /// Shared instance behind Get and Release; null means nothing is open and the next Get
        /// builds one.
        /// </summary>
        private static IBarcodeReader _reader = null;

        private readonly SerialPort _serialPort = null;
        /// <summary>
        /// Captured at construction and used unchecked by Post, so the reader must be created on a
        /// thread that has a context, such as the UI thread.
        /// </summary>
        private readonly SynchronizationContext _syncContext = null;

        public event EventHandler<DataReceivedArgs> DataReceived;

        public BarcodeReader(
            string portName,
            int baudRate,
            int dataBits,
            StopBits stopBits,
            Parity parity,
            Handshake handshake)
        {
            // Must run before Open, because the DataReceived handler posts to this context as soon
            // as data arrives.
            _syncContext = SynchronizationContext.Current;

            _serialPort = new SerialPort
            {
                PortName = portName,
                BaudRate = baudRate,
                DataBits = dataBits,
                StopBits = stopBits,
                Parity = parity,
                ParityReplace = 63,
                ReadTimeout = 5000,
                WriteBufferSize = 4096,
                WriteTimeout = 3000,
                RtsEnable = true,
                Handshake = handshake
            };

            Open();
        }
    
        public void Dispose()
        {
            // Does nothing on a port that never opened, so Open can call this safely after a
            // failed attempt.
            if (_serialPort.IsOpen)
            {
                _serialPort.DataReceived -= SerialPort_DataReceived;
                _serialPort.Close();
            }
        }

        private void Open()
        {
            try
            {
                _logger.Info("Reader initialization");

                // Three attempts in all, with i counting 2, 1, 0; the logged attempt number counts
                // down, not up.
                for (var i = 2;  i >= 0; i--)
                {
                    try
                    {
                        _serialPort.Open();
                        // Subscribed only after a successful Open, matching Dispose, which
                        // unsubscribes only while the port is open.
                        _serialPort.DataReceived += SerialPort_DataReceived;
                        return;
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(string.Format("Error opening serial port (attempt: {0})", i), ex);

                        // Closes any half-opened state and waits 300 ms before the next try.
                        Dispose();
                        Thread.Sleep(300);

                        if (i == 0)
                        {
                            throw ex;
                        }
                    }        
                }
            }
            catch (Exception exp)
            {
                _logger.Error("Initialize error", exp);
                // Every failure, including the last retry's, reaches the caller wrapped in this
                // exception, which Get catches.
                throw new Exception("Wystąpił błąd podczas inicjalizacji urządzenia", exp);
            }
        }

        private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // With no subscribers the buffer is left unread, so those bytes stay queued for a
            // later read.
            if (DataReceived != null)
            {
                // Pauses 200 ms so the rest of the scan can arrive and one ReadExisting returns
                // the whole code rather than a fragment.
                Thread.Sleep(200);

                var data = (sender as SerialPort).ReadExisting();

                if (!string.IsNullOrEmpty(data))
                {
                    _syncContext.Post(x =>
                    {
                        // Checked again here because subscribers may have left between the read
                        // and the posted callback running.
                        var handler = DataReceived;
                        if (handler != null)
                        {
                            handler(this, new DataReceivedArgs(data.Trim()));
                        }
                    }, null);
                }
            }
        }

        public static IBarcodeReader Get(string portName)
        {
            try
            {
                if (_reader == null)
                {
                    // Settings are fixed at 9600 baud, 8 data bits, one stop bit, no parity, no
                    // handshake; portName matters only on this first call.
                    _reader = new BarcodeReader(portName, 9600, 8, StopBits.One, Parity.None, Handshake.None);
                }

                return _reader;
            }
            catch(Exception exp)
            {
                _logger.Error("Barcode reader error", exp);
                // Failure yields null instead of an exception, so callers must check the result.
                return null;
            }
        }

        public static void Release()
        {
            if (_reader != null)
            {
                _reader.Dispose();
                _reader = null;
            }
        }
    }
}
