/*
 * Prints fiscal receipts by sending text commands to the device over an IComm link, on top of the
 * shared ThermalPrinter base. Initialize opens the link, sets the error mode and returns the
 * device version. Receipt first checks the settings and the device's VAT table. It then sends a
 * transaction start, one command per item, an optional buyer NIP, an optional drawer command and a
 * closing command, and checks LastCommandSuccess after each step that matters. Last, it asks for
 * the receipt number, and a failure of that query does not fail the sale.
 */
using Ellenia.Core.Gui.FiscalPrinter.Helpers;
using System;
using System.Linq;

namespace Ellenia.Core.Gui.FiscalPrinter
{
    public class NovitusPrinter : ThermalPrinter
    {
        public NovitusPrinter(IComm comm, string technicalZero, bool nipForReceiver, bool openDrawer)
            : base(comm, technicalZero, nipForReceiver, openDrawer)
        {
            // Replaces the logger with one named for this type, so its log entries are attributed
            // to NovitusPrinter.
            _logger = log4net.LogManager.GetLogger(typeof(NovitusPrinter));
        }

        public override string Initialize()
        {
            try
            {
                _logger.Info("Printer initialization");
                _comm.Open();
                // The error mode depends on the link type: a COM link gets 1 and any other link
                // type gets 3.
                ErrorMode(_comm.Type == Helpers.Type.COM ? 1 : 3);
                return Version();
            }
            catch (Exception ex)
            {
                _logger.Error("Initialize error", ex);
                // Dispose runs before the wrapping exception is thrown; the original error is kept
                // as InnerException.
                Dispose();

                throw new Exception("Wystąpił błąd podczas inicjalizacji urządzenia! \n Sprawdź czy masz połączenie z drukarką fiskalną", ex);
            }
        }

        public override ReceiptResult Receipt(Receipt receipt)
        {
            try
            {
                // Runs before this method sends any command to the device.
                Regulations.Validate(_technicalZero);

                var cashInfo = GetCashInfo();

                // Each distinct item VAT rate is checked once, so items at 23, 23 and 8 check 23
                // and 8. A rate with no PTU name in the device stops the sale. Null is passed here
                // instead of the technical-zero name.
                foreach (var vat in receipt.Items.Select(x => x.VAT).Distinct())
                {
                    if (string.IsNullOrEmpty(cashInfo.VatRates.GetPtu(vat, null)))
                    {
                        throw new Exception(string.Format("Brak zdefiniowanej stawki VAT {0}% w urządzeniu fiskalnym", vat));
                    }
                }

                // This check applies only when a technical zero is configured and at least one
                // item is flagged. The named rate must exist in the device and be zero or less.
                if (!string.IsNullOrEmpty(_technicalZero))
                {
                    if (receipt.Items.Any(x => x.TechnicalZero))
                    {
                        var rate = cashInfo.VatRates.GetVatRate(_technicalZero);
                        if (!rate.HasValue)
                        {
                            throw new Exception(string.Format("Brak zdefiniowanej stawki '{0}' w urządzeniu fiskalnym (zero techniczne)", _technicalZero));
                        }
                        if (rate.Value > 0M)
                        {
                            throw new Exception(string.Format("Niepoprawna wartość stawki '{0}' w urządzeniu fiskalnym (zero techniczne)", _technicalZero));
                        }
                    }
                }

                // The item count is sent with the start command, so three items send "3$h". If
                // this step fails, the method throws without sending "0$e".
                SendCommand(string.Format("{0}$h", receipt.Items.Count()), true, false);

                if (!LastCommandSuccess())
                {
                    throw new Exception("Nieprawidłowe rozpoczęcie transakcji.\n Twoja drukarka jest w stanie, w którym nie może zarejestrować sprzedaży!\n Sprawdź czy drukarka nie wyświewtla kodu błędu.\n Spróbuj zrestartować drukarkę fiskalną");
                }

                // Line numbers start at 1 and go up inside each format call.
                int i = 1;

                foreach (var item in receipt.Items)
                {
                    // Flagged items use the configured technical-zero name directly. Other items
                    // look up the PTU name by VAT rate.
                    string vatName = item.TechnicalZero && !string.IsNullOrEmpty(_technicalZero) ? _technicalZero : cashInfo.VatRates.GetPtu(item.VAT, _technicalZero);

                    string name;
                    string indexName;
                    // GetName is given a limit of 40. When it also returns an index name, the
                    // longer command with the index field is used.
                    name = item.GetName(40, out indexName);

                    if (indexName != null)
                    {
                        SendCommand(string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "{0};0;0;1$l{1}\r{2:0.00}\r{3}/{4:0.00}/{5:0.00}/0/{6}\r", i++, name, item.Quantity, vatName, item.Price, item.Total, indexName), true, false);
                    }
                    else
                    {
                        SendCommand(string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "{0}$l{1}\r{2:0.00}\r{3}/{4:0.00}/{5:0.00}/", i++, name, item.Quantity, vatName, item.Price, item.Total), true, false);
                    }

                    if (!LastCommandSuccess())
                    {
                        // "0$e" is sent before every throw that follows a successful transaction
                        // start.
                        SendCommand("0$e", true, false);
                        throw new Exception("Nieprawidłowy wydruk linii paragonu!\n Częstą przyczyną jest to, że towar o takiej nazwie był już sprzedany na inną stawkę VAT.\n Spróbuj zmienić nazwę towaru, sprawdź też czy w nazwie nie ma obcych znaków");
                    }
                }

                bool nipPrinted = false;

                // The NIP is sent only when the feature is enabled and the receipt has one.
                // nipPrinted becomes true only after the command succeeds.
                if (_nipForReceiver)
                {
                    if (!string.IsNullOrEmpty(receipt.Nip))
                    {
                        SendCommand("100;1$z" + receipt.Nip + "\r", true, false);
                        if (!LastCommandSuccess())
                        {
                            SendCommand("0$e", true, false);
                            throw new Exception("Nieprawidłowy wydruk numeru nip nabywcy!");
                        }
                        nipPrinted = true;
                    }
                }

                if (_openDrawer)
                {
                    // The result of the drawer command is not checked.
                    SendCommand(string.Format("1$d"), true, false);
                }


                string formName;
                string formChar;

                // When PaymentForms returns true, the payment-form close command is used. Format
                // item {6} appears twice, so the total fills two slots.
                if (PaymentForms(receipt.PaymentType, out formName, out formChar))
                {
                    bool printReceiptNo = !string.IsNullOrEmpty(receipt.ContractNo);
                    string rn = printReceiptNo ? receipt.ContractNo + "\r" : "";
                    // A contract number switches this flag to "1" and adds the number as an extra
                    // line.
                    string disc = printReceiptNo ? "1" : "0";
                    SendCommand(string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "{0};0;1;0;0;0;0;0;1;0;0;{1};0$y{2}\r{3}\r0\r{4}{5}{6:0.00}/0.00/0.00/0.00/{6:0.00}/0.00/",
                        disc, formName, receipt.Pos, receipt.User, rn, formChar, receipt.Total), true, false);
                }
                else
                {
                    // Without a known payment form, the sale closes with the login code, and with
                    // the contract number when there is one.
                    if (string.IsNullOrEmpty(receipt.ContractNo))
                    {
                        SendCommand(string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "1;0$e{0}\r0.00/{1:0.00}/", LoginCode(receipt.Pos, receipt.User), receipt.Total), true, false);
                    }
                    else
                    {
                        SendCommand(string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "1;0;1;0$e{0}\r{1}\r0.00/{2:0.00}/", LoginCode(receipt.Pos, receipt.User), receipt.ContractNo, receipt.Total), true, false);
                    }
                }

                // This one check covers whichever closing command was sent.
                if (!LastCommandSuccess())
                {
                    SendCommand(string.Format("0$e"), true, false);
                    throw new Exception("Nieprawidłowe zakończenie transakcji");
                }

                // The value stays "0" if the query throws, and becomes null if the response is
                // null.
                string receiptNo = "0";

                try
                {
                    string response = SendCommand("50#s", true, true);
                    // The first character is dropped and the text before the first '/' is kept, so
                    // "S123/45" gives "123". An empty response makes Substring throw; that is
                    // caught and the value stays "0".
                    receiptNo = response == null ? null : response.Substring(1).Split('/').FirstOrDefault();
                }
                catch (Exception ex)
                {
                    _logger.Error("Błąd podczas pobierania numeru paragonu", ex);
                }

                return new ReceiptResult()
                {
                    ReceiptNo = receiptNo,
                    NipPrinted = nipPrinted
                };
            }
            catch (Exception ex)
            {
                _logger.Error("Receipt method error", ex);
                // Each failure is logged here and then passed on to the caller.
                throw ex;
            }
        }
    }
}
