// Stand-in for a fiscal printer speaking the POSNET "Thermal" protocol (the Posnet and Novitus
// printers behind ThermalPrinter and NovitusPrinter), reached over TCP as TcpClientComm does. It
// listens on 127.0.0.1 at the port given to it and serves one connection at a time. It keeps a
// printer's state across connections: clock, header, VAT rates, cashier, receipts and their
// numbers, sales per rate since the last daily report, and the cash in the drawer. Frames are
// ESC P <params>#x or $x <data> [XOR checksum] ESC \; a lone ENQ is answered with the status
// byte. In error mode 3 every command without a reply of its own is answered with a "#Z" frame
// carrying its error code (0 when done), so a TCP reader always gets an answer. Nothing is
// printed: a report or a receipt only changes the state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace FiscalPrinterDevice
{
    public class PrinterDevice : IDisposable
    {
        private const string Letters = "ABCDEFG";

        // One character per byte, so the Mazovia text the host sends is kept and sent back as is.
        private static readonly Encoding Bytes = Encoding.GetEncoding(28591);

        private readonly TcpListener _listener;
        private readonly Thread _thread;
        private TcpClient _client;

        private TimeSpan _clock;
        private int _errorMode;
        private int _lastError;
        private string[] _header = new string[0];
        private decimal?[] _rates = new decimal?[0];
        private string _cashier;
        private string _point;
        private decimal _cash;
        private int _receiptNo;
        private int _receiptsSinceReport;
        private int _cancelledSinceReport;
        private int _reports;
        private DateTime _lastReport;
        private decimal[] _totals = new decimal[Letters.Length];
        private bool _transaction;
        private bool _lastTransactionOk = true;
        private decimal[] _transactionTotals = new decimal[Letters.Length];

        public PrinterDevice(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        public static void Main(string[] args)
        {
            using (new PrinterDevice(int.Parse(args[0])))
            {
                Console.WriteLine("Fiscal printer stand-in on 127.0.0.1:{0}; Enter ends it.", args[0]);
                Console.ReadLine();
            }
        }

        public void Dispose()
        {
            _listener.Stop();
            _client?.Close();
        }

        private DateTime Now
        {
            get { return DateTime.Now + _clock; }
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    using (_client = _listener.AcceptTcpClient())
                    {
                        try
                        {
                            Talk(_client.GetStream());
                        }
                        catch (IOException)
                        {
                        }
                    }
                }
            }
            catch (SocketException)
            {
                // The listener was stopped.
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
            }
        }

        private void Talk(Stream stream)
        {
            StringBuilder frame = null;
            int b, last = -1;
            while ((b = stream.ReadByte()) >= 0)
            {
                if (frame == null && b == 5)
                {
                    stream.WriteByte(StatusByte());
                }
                else if (last == 27 && b == 'P')
                {
                    frame = new StringBuilder();
                }
                else if (last == 27 && b == '\\' && frame != null)
                {
                    var reply = Bytes.GetBytes(Answer(frame.ToString(0, frame.Length - 1)));
                    stream.Write(reply, 0, reply.Length);
                    frame = null;
                }
                else if (frame != null)
                {
                    frame.Append((char)b);
                }
                last = b;
            }
        }

        private byte StatusByte()
        {
            return (byte)((_lastTransactionOk ? 1 : 0) | (_transaction ? 2 : 0) | (_lastError == 0 ? 4 : 0));
        }

        /// <summary>
        /// The bytes sent back for one frame; empty when the command has no reply in this error
        /// mode.
        /// </summary>
        private string Answer(string payload)
        {
            string reply;
            try
            {
                var index = payload.IndexOfAny(new[] { '#', '$' });
                if (index < 0 || payload.Length < index + 2)
                    throw new DeviceError(255);
                var command = payload.Substring(index, 2);
                var data = payload.Substring(index + 2);
                if (command != "#v" && command != "#c")
                {
                    if (data.Length < 2 || Crc(payload.Substring(0, payload.Length - 2)) != data.Substring(data.Length - 2))
                        throw new DeviceError(2);
                    data = data.Substring(0, data.Length - 2);
                }
                var parameters = index == 0 ? new string[0] : payload.Substring(0, index).Split(';');
                try
                {
                    reply = Execute(parameters, command, data);
                }
                catch (Exception ex) when (!(ex is DeviceError))
                {
                    throw new DeviceError(4);
                }
                _lastError = 0;
            }
            catch (DeviceError error)
            {
                _lastError = error.Code;
                reply = null;
            }
            if (reply != null)
                return reply;
            return _errorMode == 3 ? Frame(_lastError + "#Z", false) : string.Empty;
        }

        private string Execute(string[] p, string command, string data)
        {
            var lines = data.Split('\r');
            switch (command)
            {
                case "#e":
                    _errorMode = int.Parse(p[0]);
                    return null;
                case "#v":
                    return Frame("1#vFiscalPrinterDevice/1.0", true);
                case "#c":
                    return Frame("1#C" + Now.ToString("yy;M;d;H;m;s", CultureInfo.InvariantCulture), false);
                case "$c":
                    var n = p.Select(int.Parse).ToArray();
                    _clock = new DateTime(2000 + n[0], n[1], n[2], n[3], n[4], n[5]) - DateTime.Now;
                    return null;
                case "#p":
                    _cashier = lines[0];
                    _point = lines[1];
                    return null;
                case "#q":
                    if (_cashier == null || lines[0] != _cashier || lines[1] != _point)
                        throw new DeviceError(82);
                    _cashier = _point = null;
                    return null;
                case "#u":
                    return Frame("1#U" + string.Join("\r", _header), true);
                case "$f":
                    return SetHeader(data.TrimEnd('\xFF'));
                case "#s":
                    if (p.Length == 0)
                        return Frame("1#X" + Status(), false);
                    if (p[0] == "50")
                        return Frame("50#X" + _receiptNo + "/", true);
                    throw new DeviceError(4);
                case "$p":
                    return SetRates(int.Parse(p[0]), data.TrimEnd('/').Split('/'));
                case "#r":
                    if (Now.Date < _lastReport.Date)
                        throw new DeviceError(7);
                    _lastReport = Now;
                    _totals = new decimal[Letters.Length];
                    _receiptsSinceReport = _cancelledSinceReport = 0;
                    _reports++;
                    return null;
                case "#o":
                    var d = p.Select(int.Parse).ToArray();
                    if (new DateTime(2000 + d[0], d[1], d[2]) > new DateTime(2000 + d[3], d[4], d[5]) || !new[] { 0, 1, 6, 7 }.Contains(d[6]))
                        throw new DeviceError(4);
                    return null;
                case "#t":
                case "$d":
                    return null;
                case "#i":
                case "#d":
                    var amount = Amount(data.TrimEnd('/'));
                    if (amount <= 0 || (command == "#d" && amount > _cash))
                        throw new DeviceError(30);
                    _cash += command == "#i" ? amount : -amount;
                    return null;
                case "$h":
                    if (_transaction)
                        throw new DeviceError(95);
                    if (_rates.Length == 0)
                        throw new DeviceError(85);
                    _transaction = true;
                    _transactionTotals = new decimal[Letters.Length];
                    return null;
                case "$l":
                    return SaleLine(lines);
                case "$z":
                    if (!_transaction)
                        throw new DeviceError(21);
                    return null;
                case "$e":
                    return p[0] == "0" ? Cancel() : EndTransaction(lines);
                default:
                    throw new DeviceError(255);
            }
        }

        /// <summary>
        /// Lines end in CR; a wide line starts with byte 0x0E and holds 20 characters, others 40.
        /// </summary>
        private string SetHeader(string text)
        {
            var header = (text.EndsWith("\r") ? text.Substring(0, text.Length - 1) : text).Split('\r');
            if (header.Length > 6 || header.All(string.IsNullOrWhiteSpace)
                || header.Any(x => x.StartsWith("\x0E") ? x.Length > 21 : x.Length > 40))
                throw new DeviceError(12);
            _header = header;
            return null;
        }

        /// <summary>
        /// 100 marks an exempt rate, 101 an undefined one. Rates change only after a daily report.
        /// </summary>
        private string SetRates(int count, string[] values)
        {
            if (count > Letters.Length || values.Length != count)
                throw new DeviceError(11);
            if (_totals.Any(x => x != 0))
                throw new DeviceError(8);
            if (Now.Date < _lastReport.Date)
                throw new DeviceError(7);
            var rates = values.Select(x => x == "101" ? null : x == "100" ? -1 : (decimal?)Amount(x)).ToArray();
            if (rates.Any(x => x >= 100))
                throw new DeviceError(11);
            _rates = rates;
            return null;
        }

        /// <summary>
        /// name CR quantity CR rate letter / price / total / [0 / description CR].
        /// </summary>
        private string SaleLine(string[] lines)
        {
            if (!_transaction)
                throw new DeviceError(21);
            var amounts = lines[2].Split('/');
            var rate = Letters.IndexOf(amounts[0]);
            if (string.IsNullOrWhiteSpace(lines[0]) || lines[0].Length > 40)
                throw new DeviceError(16);
            if (rate < 0 || rate >= _rates.Length || _rates[rate] == null)
                throw new DeviceError(18);
            var quantity = Amount(lines[1]);
            var price = Amount(amounts[1]);
            var total = Amount(amounts[2]);
            if (quantity <= 0)
                throw new DeviceError(17);
            if (price <= 0)
                throw new DeviceError(19);
            if (Math.Round(quantity * price, 2) != total)
                throw new DeviceError(20);
            _transactionTotals[rate] += total;
            return null;
        }

        /// <summary>
        /// cashier code (3 characters) CR [extra lines CR] paid / total /; the total must be the sum
        /// of the lines. The receipt gets the next number and its total goes to the drawer.
        /// </summary>
        private string EndTransaction(string[] lines)
        {
            if (!_transaction)
                throw new DeviceError(29);
            if (lines[0].Length != 3)
                throw new DeviceError(25);
            if (Amount(lines.Last().Split('/')[1]) != _transactionTotals.Sum())
                throw new DeviceError(27);
            for (int i = 0; i < _totals.Length; i++)
                _totals[i] += _transactionTotals[i];
            _cash += _transactionTotals.Sum();
            _receiptNo++;
            _receiptsSinceReport++;
            _transaction = false;
            _lastTransactionOk = true;
            return null;
        }

        private string Cancel()
        {
            if (_transaction)
                _cancelledSinceReport++;
            _transaction = false;
            _lastTransactionOk = false;
            return null;
        }

        /// <summary>
        /// last error; fiscal mode (this one is not fiscal); in transaction; last transaction done;
        /// last receipt number; receipts since the daily report; date of the last daily report;
        /// then the rates and the sales in each since that report; then the cash, the cancelled
        /// receipts, the open transaction's sum and the number of daily reports.
        /// </summary>
        private string Status()
        {
            var fields = new object[]
            {
                _lastError, 0, _transaction ? 1 : 0, _lastTransactionOk ? 1 : 0, _receiptNo, _receiptsSinceReport,
                _lastReport.ToString("yy;M;d", CultureInfo.InvariantCulture)
            };
            var amounts = _rates.Select(x => x == null ? "101" : x < 0 ? "100" : Format(x.Value))
                .Concat(_totals.Take(_rates.Length).Select(Format))
                .Concat(new[] { Format(_cash), _cancelledSinceReport.ToString(), Format(_transactionTotals.Sum()), _reports.ToString() });
            return string.Join(";", fields) + ";" + string.Join("/", amounts);
        }

        /// <summary>
        /// A reply frame: the checksum follows unless the host reads this reply without one.
        /// </summary>
        private static string Frame(string text, bool crc)
        {
            return "\x1BP" + text + (crc ? Crc(text) : string.Empty) + "\x1B\\";
        }

        private static string Crc(string text)
        {
            byte cs = 0xFF;
            foreach (var b in Bytes.GetBytes(text))
                cs ^= b;
            return cs.ToString("X2");
        }

        private static decimal Amount(string text)
        {
            return decimal.Parse(text.Replace(',', '.'), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
        }

        private static string Format(decimal value)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        private class DeviceError : Exception
        {
            public DeviceError(int code)
            {
                Code = code;
            }

            public int Code { get; private set; }
        }
    }
}
