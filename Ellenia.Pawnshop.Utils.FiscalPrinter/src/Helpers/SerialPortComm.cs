/*
 * Sends and receives raw bytes over a serial port and reports COM as its transport type. The port
 * is configured in the constructor but only opened by Open, which must come before Read, ReadByte
 * or Write. Dispose closes the port if it is open.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace Ellenia.Core.Gui.FiscalPrinter.Helpers
{
	public class SerialPortComm : IComm, IDisposable
	{
		protected readonly SerialPort _serialPort;

		public SerialPortComm(string portName, int baudRate, int dataBits, StopBits stopBits, Parity parity, Handshake handshake)
		{
			// Reads time out after 5000 ms and writes after 0xbb8 = 3000 ms, and the write buffer
			// holds 0x1000 = 4096 bytes. Bytes received with a parity error are replaced by byte
			// 63.
			_serialPort = new SerialPort
			              	{
			              		PortName = portName,
			              		BaudRate = baudRate,
			              		DataBits = dataBits,
			              		StopBits = stopBits,
			              		Parity = parity,
			              		ParityReplace = (byte) 63,
			              		ReadTimeout = 5000,
			              		WriteBufferSize = 0x1000,
			              		WriteTimeout = 0xbb8,
			              		Handshake = handshake
			              	};
		}

		public void Dispose()
		{
			if(_serialPort.IsOpen)
				_serialPort.Close();
		}

		public Type Type => Type.COM;

		public void Open()
		{
			// attempt open serial port 3 times
			for (int i = 2; i >= 0; i--)
			{
				try
				{
					_serialPort.Open();
				}
				catch
				{
					Dispose();
					Thread.Sleep(300);
					if (i == 0)
						throw;
					continue;
				}
				break;
			}
		}

		public byte[] Read()
		{
			// Takes only what is already buffered. With nothing waiting it returns an empty array
			// at once instead of blocking; Take trims the result if Read returns fewer bytes than
			// counted.
			var bytes = new byte[_serialPort.BytesToRead];
			if (bytes.Length == 0)
				return new byte [0];
			var len = _serialPort.Read(bytes, 0, bytes.Length);
			return bytes.Take(len).ToArray();
		}

		public int ReadByte()
		{
			// Blocks for up to ReadTimeout (5000 ms), then throws TimeoutException.
			return _serialPort.ReadByte();
		}

		public void Write(byte[] bytes)
		{
			_serialPort.Write(bytes, 0, bytes.Length);
		}
	}
}
