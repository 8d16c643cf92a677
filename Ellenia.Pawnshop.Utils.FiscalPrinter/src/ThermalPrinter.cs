/*
 * Drives a fiscal thermal printer over an IComm link using text commands that are framed with
 * escape bytes and encoded with MazoviaEncoding. Every public operation builds a command string
 * and passes it to SendCommand. SendCommand frames the command, appends an XOR checksum when
 * asked, writes it and hands off to ReceiveCommand. ReceiveCommand polls the link, splits the
 * gathered reply into Result frames, throws on any failed frame and returns the data of the last
 * frame whose command is not "#Z". Commands that return no data are confirmed afterwards through
 * LastCommandSuccess, which reads a single status byte. Initialize must run first, because it is
 * what opens the link.
 */
namespace Ellenia.Core.Gui.FiscalPrinter
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Ellenia.Core.Gui.FiscalPrinter.Helpers;
    using log4net;

    /// <summary>
    /// Each public method wraps its exchange in try/catch, logs the error and throws a new
    /// Exception with a Polish message, keeping the original as InnerException. The protected and
    /// private helpers log and rethrow the same exception unchanged.
    /// </summary>
    public class ThermalPrinter : IFiscalPrinter, IDisposable
    {
        #region Private fields
        /// <summary>
        /// The one link for commands, replies and status bytes. It is opened in Initialize and
        /// disposed both by Dispose and by a failing Initialize.
        /// </summary>
        protected readonly IComm _comm;
        /// <summary>
        /// Converts every outgoing command and incoming reply. Checksums are computed over the
        /// bytes it produces, so changing it changes every checksum sent. Result creates its own
        /// MazoviaEncoding for the checks it makes.
        /// </summary>
        private readonly System.Text.Encoding _encoding;
        /// <summary>
        /// PTU symbol used for items marked as technical zero. When it is empty, Receipt skips the
        /// technical-zero check and looks such items up by their VAT rate like any other.
        /// </summary>
        protected readonly string _technicalZero;
        protected readonly bool _nipForReceiver;
        protected readonly bool _openDrawer;
        /// <summary>
        /// SendCommand and ReceiveCommand log the raw commands and replies at Warn level; failures
        /// are logged at Error level.
        /// </summary>
        protected ILog _logger = log4net.LogManager.GetLogger(typeof(ThermalPrinter));
        #endregion

        #region Public methods

        /// <summary>
        /// Only stores its arguments; the link stays closed until Initialize.
        /// </summary>
        public ThermalPrinter(IComm comm, string technicalZero, bool nipForReceiver, bool openDrawer)
        {
            _encoding = new MazoviaEncoding();
            _comm = comm;
            _technicalZero = technicalZero;
            _nipForReceiver = nipForReceiver;
            _openDrawer = openDrawer;
        }

        public void Dispose()
        {
            _comm.Dispose();
        }

        /// <summary>
        /// Opens the link, sets error mode 1 and returns the data of the "#v" reply. The version
        /// request is the first command here that waits for a reply, so a silent device makes this
        /// method throw.
        /// </summary>
        public virtual string Initialize()
        {
            try
            {
                _logger.Info("Printer initialization");
                _comm.Open();
                // Sent without waiting, so only an error frame that has already arrived can make
                // it fail.
                ErrorMode(1);
                return Version();
            }
            catch (Exception ex)
            {
                _logger.Error("Initialize error", ex);
                // Disposes the link before rethrowing, so a failed Initialize leaves the link
                // closed.
                Dispose();
                throw new Exception("Wystąpił błąd podczas inicjalizacji urządzenia", ex);
            }
        }

        public DateTime GetCurrentTime()
        {
            try
            {
                // Sent without a checksum. The reply has six ';'-separated fields: a two-digit
                // year that gets the prefix "20", then month, day, hour, minute and second. Fewer
                // fields or a non-numeric one make the indexer or int.Parse throw, and that error
                // is wrapped like a device error.
                var result = SendCommand("0#c", crc: false, waitForResult: true);
                var chunks = result.Split(';');
                return new DateTime(
                    int.Parse("20" + chunks[0]),
                    int.Parse(chunks[1]),
                    int.Parse(chunks[2]),
                    int.Parse(chunks[3]),
                    int.Parse(chunks[4]),
                    int.Parse(chunks[5]));
            }
            catch (Exception ex)
            {
                _logger.Error("GetCurrentTime method error", ex);
                throw new Exception("Wystąpił błąd podczas pobierania bieżącej daty", ex);
            }
        }

        public void SetCurrentDateTime(DateTime now)
        {
            try
            {
                // Sends the year less 2000, then month, day, hour and minute. The sixth field is
                // always 0, so the seconds of now are never sent.
                SendCommand(
                    string.Format(
                        "{0};{1};{2};{3};{4};0$c",
                        now.Year - 2000, now.Month, now.Day, now.Hour, now.Minute));
            }
            catch (Exception ex)
            {
                _logger.Error("SetCurrentDateTime method error", ex);
                throw new Exception("Wystąpił błąd podczas ustawiania bieżącej daty", ex);
            }
        }

        public void LoginUser(string name, string pointNo, bool print)
        {
            try
            {
                // Name and point number each end with '\r' after "0#p". No status check follows,
                // so only an error frame in the reply makes this throw.
                SendCommand(
                    string.Format("0#p{0}\r{1}\r", name, pointNo));
            }
            catch (Exception ex)
            {
                _logger.Error("LoginUser method error", ex);
                throw new Exception("Wystąpił błąd podczas logowania kasjera", ex);
            }
        }

        public void LogoutUser(string name, string pointNo, bool print)
        {
            try
            {
                // Same layout as LoginUser, but with "0#q".
                SendCommand(
                    string.Format("0#q{0}\r{1}\r", name, pointNo));
            }
            catch (Exception ex)
            {
                _logger.Error("LogoutUser method error", ex);
                throw new Exception("Wystąpił błąd podczas wylogowania kasjera", ex);
            }
        }

        public IList<Header> GetHeaders()
        {
            try
            {
                // Each '\r'-separated line of the "#u" reply becomes one Header. A trailing '\r'
                // in the reply would produce a final empty Header.
                var result = SendCommand("#u", waitForResult: true);
                var chunks = result.Split('\r');
                return chunks.Select((x, i) =>
                {
                    // Byte 14 is decoded with the same encoding, so this matches the prefix
                    // SetHeaders writes. A wide line loses that first character.
                    var wide = x.StartsWith(_encoding.GetString(new byte[] { 14 }));
                    return new Header
                    {
                        Wide = wide,
                        Description = wide ? x.Substring(1) : x,
                    };
                }).ToList();
            }
            catch (Exception ex)
            {
                _logger.Error("GetHeaders method error", ex);
                throw new Exception("Wystąpił błąd podczas pobierania danych nagłówka", ex);
            }
        }

        public void SetHeaders(IList<Header> headers)
        {
            try
            {
                // Allows up to six lines, each at most 40 characters, or 20 when wide. Null
                // descriptions pass both checks and are sent as empty lines.
                if (headers.Count > 6)
                    throw new Exception("Nieprawidłowa ilość nagłówków");
                if (headers.Any(x => x.Description != null && x.Description.Length > (x.Wide ? 20 : 40)))
                    throw new Exception("Nieprawidłowa długość nagłówka");

                // For a wide "AB" followed by a null header, the joined text is byte 14, "AB",
                // '\r' and an empty string. The command then adds another '\r' and a closing byte
                // 255 after it.
                var chunks = string.Join("\r", headers.Select(x =>
                {
                    if (string.IsNullOrEmpty(x.Description))
                        return string.Empty;
                    if (x.Wide)
                        return string.Format("{0}{1}", _encoding.GetString(new byte[] { 14 }), x.Description);
                    return x.Description;
                }));
                SendCommand(
                    string.Format("0$f{0}\r{1}", chunks, _encoding.GetString(new byte[] { 255 })));
            }
            catch (Exception ex)
            {
                _logger.Error("SetHeaders method error", ex);
                throw new Exception("Wystąpił błąd podczas ustawiania danych nagłówka", ex);
            }
        }

        public VatRates GetVatRates()
        {
            try
            {
                // Reads the full "#s" state and keeps only the rates.
                var state = this.GetCashInfo();
                return state.VatRates;
            }
            catch (Exception ex)
            {
                _logger.Error("GetVatRates method error", ex);
                throw new Exception("Wystąpił błąd podczas pobierania stawek VAT", ex);
            }
        }

         /// <summary>
         /// Sends the same "#s" request as GetVatRates but keeps only the four flags.
         /// </summary>
         public PrinterStatus GetStatus()
        {
            try
            {
                var status = this.GetCashInfo();
                return status.Status;
            }
            catch (Exception ex)
            {
                _logger.Error("GetVatRates method error", ex);
                throw new Exception("Wystąpił błąd podczas pobierania stawek VAT", ex);
            }
        }
 
        /// <summary>
        /// Splits the "#s" reply on both ';' and '/' into one flat array. Fields 0 to 3 give the
        /// status flags and fields 9 to 14 give rates A to F, each read only when the count allows
        /// it.
        /// </summary>
        protected CashInfo GetCashInfo()
        {
            string result = null;
            try
            {
                var extednded = false; // Sprzedawca nie definiuje ani nie używa typów stawek PTU o numerach 5 i 6 (oznaczone w komunikacie jako „-”). 
                // The flag is fixed at false, so the request is always "#s".
                result = SendCommand(extednded ? "23#s" : "#s", waitForResult: true);
                var chunks = result.Split(';', '/');
                // For example, 25 fields give (25 - 13) / 2 = 6 rates, and 19 fields give 3, so
                // only A to C are read. 14 fields give 0 by integer division, and shorter replies
                // would go negative without Math.Max.
                var vatRatesCount = Math.Max(0, ((chunks.Length - 13) / 2));
                // Reverses the values SetVatRates writes: 100 becomes -1, 101 becomes null, and a
                // missing or non-numeric field becomes null. Any other number is the rate itself,
                // so "23.00" gives 23.
                Func<string[], int, decimal?> parse = (x, i) =>
                {
                    if (i < x.Length)
                    {
                        var v = ParseDecimal(x[i]);
                        if (v != null)
                        {
                            if (v == 100 && v != null)
                                return -1;
                            if (v == 101 && v != null)
                                return null;
                            return v;
                        }
                    }
                    return null;
                };

                // The last-command flag needs the exact text "0", while the other three need "1".
                return new CashInfo
                {
                    Status = new PrinterStatus
                    {
                        LastCommandSuccess = chunks.Length > 0 && chunks[0] == "0",
                        FiscalMode = chunks.Length > 1 && chunks[1] == "1",
                        TransactionMode = chunks.Length > 2 && chunks[2] == "1",
                        LastTransactionSuccess = chunks.Length > 3 && chunks[3] == "1",
                    },
                    VatRates = new VatRates
                    {
                        Vat_A = vatRatesCount > 0 ? parse(chunks, 9) : null,
                        Vat_B = vatRatesCount > 1 ? parse(chunks, 10) : null,
                        Vat_C = vatRatesCount > 2 ? parse(chunks, 11) : null,
                        Vat_D = vatRatesCount > 3 ? parse(chunks, 12) : null,
                        Vat_E = vatRatesCount > 4 ? parse(chunks, 13) : null,
                        Vat_F = vatRatesCount > 5 ? parse(chunks, 14) : null,
                        Vat_G = -1, // Zwolnione oznaczone są zerem w bufowerze
                    },
                };
            }
            catch (Exception ex)
            {
                // The raw reply is logged so a format mismatch can be traced. It is still null
                // when SendCommand itself failed.
                _logger.Error(string.Format("GetCashInfo method error - result: {0}", result), ex);
                throw new Exception("Wystąpił błąd podczas pobierania informacji kasowych", ex);
            }
        }

        /// <summary>
        /// Reads a two-digit year, a month and a day from three consecutive fields. It returns
        /// DateTime.MinValue when fewer than three fields follow idx or any of them is non-numeric.
        /// Numeric but out-of-range values, such as month 13, still throw from the DateTime
        /// constructor.
        /// </summary>
        private DateTime ParseDate(string[] data, int idx)
        {
            int year, month, day;
            if (data.Length > idx + 2 &&
                int.TryParse("20" + data[idx], out year) &&
                int.TryParse(data[idx + 1], out month) &&
                int.TryParse(data[idx + 2], out day))
            {
                return new DateTime(year, month, day);
            }
            return DateTime.MinValue;
        }

        private decimal? ParseDecimal(string data)
        {
            decimal tmp;
            // The device writes "23.00"; read with a dot whatever the machine's culture, so the
            // comma is not taken as a group separator.
            if (decimal.TryParse(data.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out tmp))
                return tmp;
            return null;
        }

        /// <summary>
        /// Unlike ParseDecimal, this parses with the current culture. Empty or non-numeric text
        /// gives null.
        /// </summary>
        private int? ParseInteger(string data)
        {
            int tmp;
            if (int.TryParse(data, out tmp))
                return tmp;
            return null;
        }

        /// <summary>
        /// Writes each rate followed by '/', after the count and "$p". Null becomes "101", a
        /// negative rate becomes "100", and anything else gets two decimals. For the rates 23, 8,
        /// null and -1 the command is "4$p23.00/8.00/101/100/", which GetCashInfo reads back as the
        /// same values.
        /// </summary>
        public void SetVatRates(VatRates rates)
        {
            try
            {
                var chunks = rates.ToList(6).Select(x =>
                {
                    if (x == null)
                        return "101";
                    if (x < 0)
                        return "100";
                    // "N2" with the invariant culture, so the device always sees a dot.
                    return x.Value.ToString("N2", CultureInfo.InvariantCulture);
                });
                SendCommand(
                    string.Format(
                        "{0}$p{1}/",
                        chunks.Count(),
                        string.Join("/", chunks)));
            }
            catch (Exception ex)
            {
                _logger.Error("SetVatRate method error", ex);
                throw new Exception("Wystąpił błąd podczas ustawiania stawek VAT", ex);
            }
        }

        public void CashDailyReport()
        {
            try
            {
                // Sends "0#r" without waiting for a reply frame or checking the status byte.
                SendCommand(
                    string.Format("0#r"));
            }
            catch (Exception ex)
            {
                _logger.Error("CashDailyReport method error", ex);
                throw new Exception("Wystąpił błąd podczas wysłania żądania dziennego raportu kasowego", ex);
            }
        }

        public void CashPeriodicalReport(DateTime from, DateTime to, ReportType type)
        {
            try
            {
                // Each date is sent as year less 2000, month and day, followed by the numeric
                // value of type. The time parts of from and to are dropped.
                SendCommand(
                    string.Format(
                        "{0};{1};{2};{3};{4};{5};{6}#o",
                        from.Year - 2000, from.Month, from.Day, to.Year - 2000, to.Month, to.Day, (int)type));
            }
            catch (Exception ex)
            {
                _logger.Error("CashPeriodicalReport method error", ex);
                throw new Exception("Wystąpił błąd podczas wysłania żądania okresowego raportu kasowego", ex);
            }
        }

        public void CashStateReport()
        {
            try
            {
                // Sends "0#t" with the same handling as the daily report: no awaited reply and no
                // status check.
                SendCommand(
                    string.Format("0#t"));
            }
            catch (Exception ex)
            {
                _logger.Error("CashStateReport method error", ex);
                throw new Exception("Wystąpił błąd podczas wysłania żądania raportu stanu", ex);
            }
        }

        /// <summary>
        /// Checks the device's rates before printing anything. It then sends the header, one line
        /// per item and the ending, checking the status byte after each, and finally reads the
        /// receipt number. A failure before the header sends nothing but "#s". A failed line or
        /// ending sends "0$e" before throwing.
        /// </summary>
        public virtual ReceiptResult Receipt(Receipt receipt)
        {
            try
            {
                var cash = this.GetCashInfo();
                // Each distinct VAT rate among the items must map to a non-empty PTU symbol in the
                // rates the device currently holds.
                var vatRates = receipt.Items.Select(x => x.VAT).Distinct();
                foreach (var vatRate in vatRates)
                {
                    if (string.IsNullOrEmpty(cash.VatRates.GetPtu(vatRate)))
                        throw new Exception(string.Format("Brak zdefiniowanej stawki VAT {0}% w urządzeniu fiskalnym", vatRate));
                }
                // Runs only when a technical-zero symbol is configured and some item is marked
                // with it. That symbol's rate in the device must exist and be exactly 0.
                if (!string.IsNullOrEmpty(_technicalZero))
                {
                    if (receipt.Items.Any(x => x.TechnicalZero))
                    {
                        var vatRate = cash.VatRates.GetVatRate(_technicalZero);
                        if (vatRate == null)
                            throw new Exception(string.Format("Brak zdefiniowanej stawki '{0}' w urządzeniu fiskalnym (zero techniczne)", _technicalZero));
                        if (vatRate != 0)
                            throw new Exception(string.Format("Niepoprawna wartość stawki '{0}' w urządzeniu fiskalnym (zero techniczne)", _technicalZero));
                    }
                }

                // The header carries the item count, which matches the lines sent below because
                // every item yields exactly one line.
                SendCommand(
                    string.Format("{0}$h", receipt.Items.Count()));
                // The "$h" reply is not waited for, so success is read from the status byte.
                if (!this.LastCommandSuccess())
                    throw new Exception("Nieprawidłowe rozpoczęcie transakcji");

                // wysyłanie walidacja i wysyłanie linii paragonu
                int i = 1;
                // Lines are numbered in sending order starting at 1; i increases in both branches.
                foreach (var item in receipt.Items)
                {
                    // A technical-zero item uses the configured symbol directly. Other items get
                    // their symbol from GetPtu, which also receives that configured symbol.
                    var ptu = item.TechnicalZero && !string.IsNullOrEmpty(_technicalZero) ? _technicalZero : cash.VatRates.GetPtu(item.VAT, _technicalZero);
                    var name = item.GetName();
                    var desc = item.GetDesc();
                    // Items with a description use the longer form, with three extra parameters
                    // and the description after the amounts. Both forms format with the invariant
                    // culture, so a quantity of 1.5 and a price of 10 go out as "1.50" and
                    // "10.00".
                    if (desc != null)
                    {
                        SendCommand(
                            string.Format(
                                System.Globalization.NumberFormatInfo.InvariantInfo,
                                "{0};0;0;1$l{1}\r{2:0.00}\r{3}/{4:0.00}/{5:0.00}/0/{6}\r", i++, name, item.Quantity, ptu, item.Price, item.Total, desc));
                    }
                    else
                    {
                        SendCommand(
                            string.Format(
                                System.Globalization.NumberFormatInfo.InvariantInfo,
                                "{0}$l{1}\r{2:0.00}\r{3}/{4:0.00}/{5:0.00}/", i++, name, item.Quantity, ptu, item.Price, item.Total));
                    }
                    // Each line is checked as soon as it is sent. On failure the code sends "0$e",
                    // the ending command with a first parameter of 0 instead of the 1 used below,
                    // and then throws.
                    if (!this.LastCommandSuccess())
                    {
                        this.SendCommand("0$e");
                        throw new Exception("Nieprawidłowy wydruk linii paragonu!");
                    }
                }

                // zakończenie transakcji
                if (string.IsNullOrEmpty(receipt.ContractNo))
                {
                    // Without a contract number the ending has two parameters. The fixed code
                    // "???" follows "$e", then "0.00" and the total, both in invariant format.
                    SendCommand(
                        string.Format(
                            System.Globalization.NumberFormatInfo.InvariantInfo,
                            "1;0$e{0}\r0.00/{1:0.00}/", "???", receipt.Total));
                }
                else
                {
                    // With a contract number the ending has four parameters, and the number goes
                    // on its own line after the code.
                    SendCommand(
                        string.Format(
                            System.Globalization.NumberFormatInfo.InvariantInfo,
                            "1;0;1;0$e{0}\r{1}\r0.00/{2:0.00}/", "???", receipt.ContractNo, receipt.Total));
                    
                }
                // A failed ending is handled like a failed line: "0$e" is sent, then an exception
                // is thrown.
                if (!this.LastCommandSuccess())
                {
                    this.SendCommand("0$e");
                    throw new Exception("Nieprawidłowe zakończenie transakcji");
                }

                // drukowanie paragonu
                var result = SendCommand("50#s", waitForResult: true);
                // The receipt number is the "50#s" reply data from its second character up to the
                // first '/'. For example, data "5123/8" gives "123". Empty data makes Substring
                // throw.
                return new ReceiptResult { ReceiptNo = result.Substring(1).Split('/').FirstOrDefault() };
            }
            catch (Exception ex)
            {
                // Every failure, including the rate checks above, is wrapped once more, with the
                // specific message kept as InnerException.
                _logger.Error("Receipt method error", ex);
                throw new Exception("Wystąpił błąd podczas operacji drukowania paragonu", ex);
            }
        }

        public void RemoveCash(decimal amount)
        {
            try
            {
                // The amount goes out with two decimals and a trailing '/' after "0#d". Success is
                // confirmed through the status byte, because the reply is not waited for.
                SendCommand(
                    string.Format(
                        System.Globalization.NumberFormatInfo.InvariantInfo,
                        "0#d{0:0.00}/", amount));
                if (!LastCommandSuccess())
                {
                    throw new Exception("Nieprawidłowa odpowiedź urządzenia");
                }
            }
            catch (Exception ex)
            {
                _logger.Error("RemoveCash method error", ex);
                throw new Exception("Wystąpił błąd podczas operacji wypłaty kasy", ex);
            }
        }

        public void AddCash(decimal amount)
        {
            try
            {
                // Same as RemoveCash except for the "0#i" prefix.
                SendCommand(
                    string.Format(
                        System.Globalization.NumberFormatInfo.InvariantInfo,
                        "0#i{0:0.00}/", amount));
                if (!LastCommandSuccess())
                {
                    throw new Exception("Nieprawidłowa odpowiedź urządzenia");
                }
            }
            catch (Exception ex)
            {
                _logger.Error("AddCash method error", ex);
                throw new Exception("Wystąpił błąd podczas operacji wpłaty do kasy", ex);
            }
        }

        public void OpenDrawer()
        {
            try
            {
                // Sends "1$d" with no status check.
                SendCommand("1$d");
            }
            catch (Exception ex)
            {
                _logger.Error("OpenDrawer method error", ex);
                throw new Exception("Wystąpił błąd podczas otwierania szuflady", ex);
            }
        }

        /// <summary>
        /// The payment form for a receipt ending with "$y". This protocol's receipts name no form, so
        /// each ends as a cash sale with "$e".
        /// </summary>
        protected bool PaymentForms(PaymentType paymentType, out string formName, out string formChar)
        {
            formName = null;
            formChar = null;
            return false;
        }

        /// <summary>
        /// The three-character cashier code of the receipt ending ("???" when unknown): the point's
        /// last digit and the user's first two characters.
        /// </summary>
        protected string LoginCode(int pos, string user)
        {
            // For pos 123 and user "ab", this builds 3 + "ab" + "??" = "3ab??" and cuts it to
            // "3ab". A null user gives "3??"; the "??" padding keeps the result at three
            // characters.
            return (pos % 10 + (user ?? string.Empty) + "??").Substring(0, 3);
        }

        #endregion

        #region Communication

        /// <summary>
        /// Wysyła oraz odbiera odpowiedź
        /// </summary>
        /// <param name="commandString">Treść komendy</param>
        /// <param name="crc">Czy wygenerować CRC komendy</param>
        /// <param name="waitForResult">Czy czeka na wynik polecenia</param>
        /// <returns>W przypadku powodzenia zwraca treść odpowiedzi</returns>
        protected string SendCommand(string commandString, bool crc = true, bool waitForResult = false)
        {
            try
            {
                // Every command is logged at Warn level in full, including header text and
                // amounts.
                _logger.Warn(commandString);
                var ret = new List<byte>();
                // The frame opens with bytes 27 and 80 and closes with 27 and 92. These are ESC
                // 'P' and ESC '\', the markers Result.Parse looks for in replies.
                ret.Add(27);
                ret.Add(80); // 27 80
                var b = _encoding.GetBytes(commandString);
                ret.AddRange(b);
                if (crc)
                    ret.AddRange(_encoding.GetBytes(Result.Crc(b))); // CRC
                ret.Add(27);
                ret.Add(92); // 27 92
                var data = ret.ToArray();
                _comm.Write(data);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("SendCommand error - sended: {0}", commandString), ex);
                throw;
            }
            // The reply is read outside the try, so a reply error is logged once by ReceiveCommand
            // and not again here.
            return ReceiveCommand(commandString, waitForResult);
        }

        /// <summary>
        /// Odbiera wynik polecenia
        /// </summary>
        private string ReceiveCommand(string commandString, bool waitForResult)
        {
            string data = string.Empty;
            try
            {
                // oczekiwanie na wynik
                int retry = 50;
                var results = new List<Result>();
                do
                {
                    System.Threading.Thread.Sleep(100);
                    var buffer = _comm.Read();
                    if (buffer.Length > 0)
                    {
                        data += _encoding.GetString(buffer);
                        _logger.Warn(data);
                    }
                    // Parse returns true once no frame is left open. When the caller does not
                    // wait, an empty buffer also counts as finished, so such commands can return
                    // after a single 100 ms poll with no reply at all.
                    if (Result.Parse(data, results, !waitForResult))
                        break;
                } while (retry-- > 0);

                // A reply that the caller waits for and that has not come within the polling
                // window is an error, not an empty result.
                if (waitForResult && !results.Any())
                    throw new Exception("Brak odpowiedzi drukarki fiskalnej na polecenie");

                // Every frame must succeed. The result is the data of the last frame whose command
                // is not "#Z", or an empty string when there is no such frame.
                var result = string.Empty;
                foreach (var x in results)
                {
                    if (!x.IsSuccessed)
                    {
                        throw new Exception(
                            string.Format(
                                "Błąd wykonania operacji: {0}. Kod błędu: {1} Opis: {2}", x.Command, x.Status, x.GetErrorDescription()));
                    }
                    if (x.Command != "#Z")
                    {
                        result = x.Data;
                    }
                }
                data = result;
            }
            catch (Exception ex)
            {
                // Logs both what was sent and the raw text received at the point of failure.
                _logger.Error(string.Format("ReceiveResult error - sended: {0} received: {1}", commandString, data), ex);
                throw;
            }
            return data;
        }

        /// <summary>
        /// Kod kontrolny
        /// </summary>
        protected bool LastCommandSuccess()
        {
            try
            {
                // Asks up to three times and returns true as soon as the bit is set. An exception
                // from ControlCode ends the attempts and yields false, just like three clear
                // answers.
                for (int i = 0; i < 3; i++)
                {
                    if (ControlCode().LastCommandSuccess)
                        return true;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("LastCommandSuccess error", ex);
            }
            return false;
        }

        /// <summary>
        /// Kod kontrolny
        /// </summary>
        private PrinterStatus ControlCode()
        {
            try
            {
                // A single byte 5 is written outside the command frame, and the answer is one
                // status byte read after 100 ms. For example, 0x0C means the last command
                // succeeded, fiscal mode is on and no transaction is open.
                _comm.Write(new byte[] { 5 });
                System.Threading.Thread.Sleep(100);
                var res = _comm.ReadByte();
                return new PrinterStatus
                {
                    LastTransactionSuccess = ((res & 1) == 1),
                    TransactionMode = ((res & 2) == 2),
                    LastCommandSuccess = ((res & 4) == 4),
                    FiscalMode = ((res & 8) == 8),
                };
            }
            catch (Exception ex)
            {
                _logger.Error("ControlCode error", ex);
                throw;
            }
        }

        /// <summary>
        /// Wersja oprogramowania
        /// </summary>
        protected string Version()
        {
            try
            {
                // Sent without a checksum and waits for a reply, so silence for the whole polling
                // window throws.
                return SendCommand("#v", crc: false, waitForResult: true);
            }
            catch (Exception ex)
            {
                _logger.Error("Version error", ex);
                throw;
            }
        }

        /// <summary>
        /// Określenie sposobu raportowania błędów
        /// </summary>
        /// <param name="mode">
        ///     0 – raportowanie błędów włączone
        ///     1 – raportowanie błędów wyłączone
        /// </param>
        protected void ErrorMode(int mode)
        {
            try
            {
                // Not waited for, and nothing is checked beyond the error frames ReceiveCommand
                // may already see.
                var data = SendCommand(string.Format("{0}#e", mode));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("ErrorMode error - mode: {0}", mode), ex);
                throw;
            }
        }
        #endregion

        #region Class

        /// <summary>
        /// One reply frame: the text between ESC 'P' and ESC '\', split into a status before the
        /// first '#' or '$', a two-character command from that marker, and the data after it. Most
        /// commands also end with a two-character checksum.
        /// </summary>
        private class Result
        {
            public Result(string source, int start, int end)
            {
                // Status and Command are set before VerifyCrc is read, because that property
                // depends on both.
                Source = source.Substring(start, end - start);
                int index = Source.IndexOfAny(new[] { '#', '$' });
                if (index == -1)
                    throw new Exception("Nieprawidłowa składania odpowiedzi");
                Status = Source.Substring(0, index);
                Command = Source.Substring(index, 2);
                if (VerifyCrc)
                {
                    // The last two characters of the frame are compared with the checksum of
                    // everything before them, re-encoded with MazoviaEncoding and given in the
                    // uppercase hex form that Crc produces.
                    var crc = source.Substring(end - 2, 2);
                    var ok = ThermalPrinter.Result.Crc(
                        new MazoviaEncoding().GetBytes(source.Substring(start, end - start - 2)));
                    if (crc != ok)
                        throw new Exception("Nieprawidłowa suma kontrolna odpowiedzi urządzenia");
                }
                // Data starts at index 3, which is just past the command only when the status is
                // one character. For "1#sABC7F" the data is "ABC" with a checksum and "ABC7F"
                // without one.
                Data = Source.Substring(3, Source.Length - (VerifyCrc ? 5 : 3));
            }

            public string Source { get; private set; }

            public string Status { get; private set; }

            public string Command { get; private set; }

            public string Data { get; private set; }

            /// <summary>
            /// XORs every byte into a seed of 0xFF and returns the result as two uppercase hex
            /// digits. An empty input gives "FF".
            /// </summary>
            public static string Crc(byte[] data)
            {
                byte cs = 0xFF;
                foreach (var x in data)
                {
                    cs ^= x;
                }
                return cs.ToString("X2");
            }

            public override string ToString()
            {
                return Source;
            }

            /// <summary>
            /// Clears results and scans the whole text each time. A 'P' after char 27 starts a
            /// frame, and a '\' after 27 closes it, with End set to the ESC so the ESC is excluded.
            /// Returns false when a frame has started but not closed, or when acceptEmpty is off
            /// and no frame has closed.
            /// </summary>
            public static bool Parse(string data, IList<Result> results, bool acceptEmpty)
            {
                results.Clear();
                int Start = 0, End = 0;
                char ch = '\0';
                Start = End = 0;
                for (int i = 0; i < data.Length; i++)
                {
                    if (data[i] == 'P' && ch == 27)
                    {
                        Start = i + 1;
                    }
                    else if (data[i] == '\\' && ch == 27)
                    {
                        End = i - 1;
                        results.Add(new Result(data, Start, End));
                        Start = End = 0;
                    }
                    ch = data.ElementAt(i);
                }

                if (!acceptEmpty && !results.Any())
                    return false;
                // Start and End are reset after each closed frame, so Start above 0 here means a
                // frame is still open and more data is needed.
                return Start <= 0 || End != 0;
            }

            
            public bool VerifyCrc
            {
                get 
                {
                    // Frames of "#Z", "#R", "#C" and "#E", and "#X" with status "1", carry no
                    // checksum; all others do. Both the constructor's check and the length taken
                    // for Data rely on this.
                    if (new[] {"#Z", "#R", "#C", "#E"}.Contains(this.Command))
                           return false;
                    if (this.Command == "#X" && this.Status == "1")
                        return false;
                    return true;
                }
            }

            public bool IsSuccessed
            {
                get
                {
                    // "#Z" succeeds on status "0", "#X" always succeeds, and every other command
                    // succeeds only on status "1".
                    switch (Command)
                    {
                        case "#Z": return Status == "0";
                        case "#X": return true;
                        default: return Status == "1";
                    }
                }
            }

            public string GetErrorDescription()
            {
                // Maps the status text to the device's description for ReceiveCommand's error
                // message. An unlisted code gives an empty string, so the message then ends with
                // an empty description.
                switch (Status)
                {
                    case "1":
                        return "Nie zainicjalizowany zegar RTC";
                    case "2":
                        return "Błąd bajtu kontrolnego";
                    case "3":
                        return "Zła ilość parametrów";
                    case "4":
                        return "Błąd danych";
                    case "5":
                        return "Błąd wykonania (zapisu) do zegara RTC lub błąd odczytu zegara RTC";
                    case "6":
                        return "Błąd odczytu totalizerów-Błąd operacji z pamięcią fiskalną, Przekroczona liczba zmian stawek (30), Przekroczona liczba zmian waluty ewidencyjnej (400).";
                    case "7":
                        return "Data wcześniejsza od daty ostatniego zapisu w pamięci fiskalnej (wykonanie raportu dobowego lub programowanie stawek PTU niemożliwe !)";
                    case "8":
                        return "Błąd operacji - niezerowe totalizery !";
                    case "9":
                        return "Błąd operacji I/O (np. nie usunięta zwora serwisowa) -Błąd operacji I/O (nie przesłana baza towarowa z aplikacji)";
                    case "11":
                        return "Błąd programowania stawek PTU (zła liczba stawek, lub niepoprawne wartości stawek).";
                    case "12":
                        return "Błędny nagłówek, zbyt długi lub pusty (zawiera np. same spacje). -Brak nagłówka przy programowaniu stawek PTU";
                    case "13":
                        return "Próba fiskalizacji urządzenia w trybie fiskalnym";
                    case "16":
                        return "Błędna nazwa (pusta lub za długa)";
                    case "17":
                        return "Błędne oznaczenie ilości (puste lub za długie)";
                    case "18":
                        return "Błędne oznaczenie stawki PTU (lub brak), próba sprzedaży w stawce nieaktywnej lub próba sprzedaży towaru zablokowanego";
                    case "19":
                        return "Błąd wartości CENA (syntaktyka, zakres, brak lub zakończenie transakcji z rabatem/ narzutem przekraczającym sprzedaż minimalną/ maksymalną)";
                    case "20":
                        return "Błąd wartości BRUTTO lub RABAT (syntaktyka, zakres lub brak), -Błąd niespełnienia warunku ilość x cena = brutto -Przy rabacie kwotowym uwzględnienie rabatu nie może prowadzić do ujemnego wyniku, niespełnienie powyższego daje błąd #20";
                    case "21":
                        return "Sekwencja odebrana przez drukarkę przy wyłączonym trybie transakcji lub przy obrocie opakowaniami,";
                    case "22":
                        return "-Błąd operacji STORNO (w wyniku wykonania tej operacji suma w danej grupie podatkowej wychodzi ujemna) lub błąd operacji z rabatem np. wartość towaru po uwzględnieniu rabatu wychodzi ujemna. Występuje również przy storno opakowania";
                    case "23":
                        return "zakończenie transakcji bez sprzedaży";
                    case "25":
                        return "Błędny kod terminala/ kasjera (zła długość lub format) lub błędna treść dodatkowych linii";
                    case "26":
                        return "Błąd kwoty 'WPŁATA' (syntaktyka; jeżeli różnica WPŁATA-TOTAL <0 to napisy 'gotówka', 'reszta' nie będą drukowane !), 'KAUCJA_POBRANA' przesłana w LBTRXEND nie jest zgodna z sumą wartości otrzymanych w sekwencjach LBDSPDEP -Błąd pola kwota_PLN w obsłudze form płatności";
                    case "27":
                        return "Błędna suma całkowita TOTAL lub błędna kwota RABAT";
                    case "28":
                        return "Przepełnienie totalizera (max. 99 999 999,99 dla jednej grupy podatkowej)";
                    case "29":
                        return "Żądanie zakończenia (pozytywnego !) trybu transakcji, w momencie kiedy nie został on jeszcze włączony";
                    case "30":
                        return "Błąd kwoty WPŁATA lub WYPŁATA (syntaktyka)";
                    case "33":
                        return "Błąd napisu <zmiana> lub <kasjer> lub <numer> lub <kaucja> (np. za długi lub zawierający błędne znaki)";
                    case "34":
                        return "Błąd jednej z kwot lub pozostałych napisów";
                    case "35":
                        return "Zerowy stan totalizerów";
                    case "36":
                        return "Już istnieje zapis o tej dacie";
                    case "37":
                        return "Operacja przerwana z klawiatury (przed rozpoczęciem drukowania)";
                    case "38":
                        return "Błąd nazwy";
                    case "39":
                        return "Błąd oznaczenia PTU";
                    case "40":
                        return "Brak nagłówka w pamięci RAM -Ten błąd pojawia się także w przypadku wystąpienia błędu blokującego tryb fiskalny";
                    case "41":
                        return "Błąd napisu <numer_kasy> (za długi lub zawierający błędne znaki)";
                    case "42":
                        return "Błąd napisu <numer_kasjera>";
                    case "43":
                        return "Błąd napisu <numer_par>";
                    case "44":
                        return "Błąd napisu <kontrahent>";
                    case "45":
                        return "Błąd napisu <terminal>";
                    case "46":
                        return "Błąd napisu <nazwa_karty>";
                    case "47":
                        return "Błąd napisu <numer_karty>";
                    case "48":
                        return "Błąd napisu <data_m>";
                    case "49":
                        return "Błąd napisu <data_r>";
                    case "50":
                        return "Błąd napisu <kod_autoryz>";
                    case "51":
                        return "Błąd wartości <kwota>";
                    case "82":
                        return "Przekroczona liczba programowania kodów autoryzacyjnych przez RS -Niedozwolony rozkaz w bieżącym stanie urządzenia -Minął czas pracy kasy, sprzedaż zablokowana";
                    case "83":
                        return "Zła wartość kaucji przesłanej w $z";
                    case "84":
                        return "Przekroczona liczba wysłanych napisów na wyświetlacz -Przekroczony limit wystawionych faktur VAT";
                    case "85":
                        return "Nie zaprogramowano stawek VAT";
                    case "90":
                        return "Operacja tylko z kaucjami - nie można wysłać towarów";
                    case "91":
                        return "Była wysłana forma płatności - nie można wysłać towarów -Błąd w zakończeniu transakcji związany z formami płatności";
                    case "92":
                        return "Przepełnienie bazy towarowej";
                    case "93":
                        return "Błąd anulowania formy płatności";
                    case "94":
                        return "Przekroczenie maksymalnej kwoty sprzedaży";
                    case "95":
                        return "Próba ponownego rozpoczęcia transakcji (drukarka w trybie transakcji)";
                    case "96":
                        return "Przekroczony limit czasu na wydruk paragonu (20 minut)";
                    case "97":
                        return "Blokada sprzedaży z powodu słabego akumulatora";
                    case "98":
                        return "Blokada sprzedaży z powodu założonej zwory serwisowej";
                    case "99":
                        return "Niedozwolony rozkaz w trakcie wystawiania faktury lub rozkaz związany z fakturą w trybie paragonu.";
                    case "110":
                        return "Brak miejsca w pamięci podręcznej kopii elektronicznej";
                    case "111":
                        return "Dane z pamięci podręcznej kopii nieprzeniesione na nośnik";
                    case "112":
                        return "Drukarka nie jest gotowa, spróbuj ponownie";
                    case "113":
                        return "Waluta ewidencyjna była już zmieniona po ostatnim raporcie dobowym, -Blokada sprzedaży z powodu nieudanej próby automatycznej zmiany waluty,";
                    case "150":
                        return "Usługa o podanym identyfikatorze nie jest uruchomiona,";
                    case "255":
                        return "Nierozpoznana komenda";
                    default:
                        return "";
                }
            }

            private class CommandInfo
            {
                public bool Crc { get; set; }
                public char Success { get; set; }
            }
        }
        #endregion
    }
}
