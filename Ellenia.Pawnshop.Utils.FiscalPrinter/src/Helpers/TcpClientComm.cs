/*
 * Sends and receives raw bytes over a TCP connection and reports TCP as its transport type. The
 * constructor only stores host and port; Open connects and sets 5000 ms stream timeouts. Dispose
 * closes the stream and then the client, and does nothing before Open.
 */
using System;
using System.Linq;
using System.Net.Sockets;

namespace Ellenia.Core.Gui.FiscalPrinter.Helpers
{
	public class TcpClientComm : IComm, IDisposable
	{
		private TcpClient _tcpClient;
		private NetworkStream _stream;

		private readonly string _host;
		private readonly int _port;
		private readonly int _readTimeout = 5000;
		private readonly int _writeTimeout = 5000;

		public TcpClientComm(string host, int port)
		{
			_host = host;
			_port = port;
		}

		public Type Type => Type.TCP;

		public void Open()
		{
			// This constructor resolves the host and connects before returning, so connection
			// errors surface from Open.
			_tcpClient = new TcpClient(_host, _port);
			_stream = _tcpClient.GetStream();
			_stream.ReadTimeout = _readTimeout;
			_stream.WriteTimeout = _writeTimeout;
		}

		public void Write(byte[] data)
		{
			_stream.Write(data, 0, data.Length);
		}

		public byte[] Read()
		{
			// A single read returns at most 1024 bytes, and longer replies need further calls. An
			// empty array means the remote side closed the connection.
			var response = new byte[1024];

			var responseLen = _stream.Read(response, 0, response.Length);

			return response.Take(responseLen).ToArray();
		}

		public int ReadByte()
		{
			// Returns -1 once the remote side has closed the connection.
			return _stream.ReadByte();
		}

		public void Dispose()
		{
			_stream?.Close();
			_tcpClient?.Close();
		}
	}
}
