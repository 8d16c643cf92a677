/*
 * Tests the program's own fiscal printer path: FiscalPrinterManager builds a printer from
 * CoreSettings, and that printer talks over TCP to a PrinterDevice listening on a loopback port
 * chosen for each test instance. WithPrinter opens one connection, initializes it, runs the test's
 * action and disposes it. A test may open several connections in turn, and state the device keeps,
 * such as the logged-in cashier, headers, VAT rates and sales, carries across them. xUnit builds a
 * new instance for each test, so each test starts with a new device. One test instead builds a
 * NovitusPrinter directly over a serial link that never answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Ellenia.Core.Gui.FiscalPrinter;
using Ellenia.Core.Gui.FiscalPrinter.Helpers;
using Ellenia.Core.Services.Model;
using FiscalPrinterDevice;
using Xunit;

namespace Pawnshop.Tests.FiscalPrinter
{
    /// <summary>
    /// The printer as the program makes it (FiscalPrinterManager, NovitusPrinter over TCP) against
    /// the printer stand-in, started on a free loopback port for each test.
    /// </summary>
    public class FiscalPrinterTests : IDisposable
    {
        private readonly CoreSettings _settings;
        private readonly PrinterDevice _device;

        public FiscalPrinterTests()
        {
            // Port 0 lets the system pick an unused port; the listener is stopped right after
            // reading it so the device can listen there itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _device = new PrinterDevice(port);
            _settings = new CoreSettings
            {
                FiscalPrinter = true,
                FiscalPrinterProtocol = FiscalPrinterProtocol.NOVITUS,
                FiscalPrinterCommType = FiscalPrinterCommType.TCP,
                FiscalPrinterTcpHost = "127.0.0.1",
                FiscalPrinterTcpPort = port,
                FiscalPrinterNipForReceiver = true,
            };
        }

        public void Dispose()
        {
            _device.Dispose();
        }

        /// <summary>
        /// Initialize must run before any other call on the printer; disposing at the end closes
        /// this connection while the device keeps running.
        /// </summary>
        private void WithPrinter(Action<IFiscalPrinter> action)
        {
            using (var printer = FiscalPrinterManager.GetPrinter(_settings))
            {
                printer.Initialize();
                action(printer);
            }
        }

        /// <summary>
        /// HeadersAndVatRatesAreSetAndReadBack reads these five rates back unchanged in the first
        /// five of seven slots.
        /// </summary>
        private static readonly VatRates Rates = new VatRates { Vat_A = 23, Vat_B = 8, Vat_C = 5, Vat_D = 0, Vat_E = -1 };

        private static Receipt Receipt(params ReceiptItem[] items)
        {
            // With FiscalPrinterNipForReceiver set in the settings, the "5260250274" passed here
            // is what ReceiptWithTwoItemsGetsItsNumber expects to see reported as NipPrinted.
            return new Receipt(items, 1, "Jan", null, "5260250274", PaymentType.CASH);
        }

        private static ReceiptItem Item(string name, decimal quantity, decimal price, decimal vat)
        {
            return new ReceiptItem { Name = name, Quantity = quantity, Unit = "szt.", Price = price, VAT = vat };
        }

        [Fact]
        public void CashierLogsInAndOut()
        {
            WithPrinter(printer => printer.LoginUser("Anna", "1", true));

            WithPrinter(printer =>
            {
                // The cashier logged in on the earlier connection is still known here. Logging out
                // another name throws, and a second logout of the same cashier throws too.
                Assert.Throws<Exception>(() => printer.LogoutUser("Jan", "1", true));
                printer.LogoutUser("Anna", "1", true);
                Assert.Throws<Exception>(() => printer.LogoutUser("Anna", "1", true));
            });
        }

        [Fact]
        public void HeadersAndVatRatesAreSetAndReadBack()
        {
            var headers = new List<Header>
            {
                new Header { Description = "Lombard Złoty Róg", Wide = true },
                new Header { Description = "ul. Śląska 5, 00-950 Łódź" },
                new Header { Description = "NIP 526-025-02-74" },
            };

            WithPrinter(printer =>
            {
                printer.SetHeaders(headers);
                printer.SetVatRates(Rates);
            });

            WithPrinter(printer =>
            {
                var read = printer.GetHeaders();
                Assert.Equal(headers.Select(x => x.Description + x.Wide), read.Select(x => x.Description + x.Wide));
                var rates = printer.GetVatRates();
                // ToList(7) reads seven slots: the five rates set, then null and -1.
                Assert.Equal(new decimal?[] { 23, 8, 5, 0, -1, null, -1 }, rates.ToList(7));
            });
        }

        [Fact]
        public void ClockIsSetAndRead()
        {
            var time = new DateTime(2031, 5, 6, 7, 8, 0);

            WithPrinter(printer =>
            {
                printer.SetCurrentDateTime(time);
                var read = printer.GetCurrentTime();
                // The device's clock keeps running after it is set, so the read value may be up to
                // a minute past the set time.
                Assert.InRange(read, time, time.AddMinutes(1));
            });
        }

        [Fact]
        public void DailyReportClearsSalesSoVatRatesMayChange()
        {
            WithPrinter(printer =>
            {
                printer.SetVatRates(Rates);
                printer.Receipt(Receipt(Item("Odsetki", 1, 12.50m, 23)));
                // Once a receipt has been printed, changing VAT rates throws until CashDailyReport
                // clears the day's sales.
                Assert.Throws<Exception>(() => printer.SetVatRates(Rates));

                printer.CashDailyReport();
                printer.SetVatRates(Rates);
            });
        }

        [Fact]
        public void ReceiptWithTwoItemsGetsItsNumber()
        {
            WithPrinter(printer =>
            {
                printer.SetVatRates(Rates);
                var first = printer.Receipt(Receipt(Item("Odsetki", 1, 12.50m, 23), Item("Opłata manipulacyjna", 2, 3.25m, 8)));
                var second = printer.Receipt(Receipt(Item("Odsetki", 1, 7m, 23), Item("Koszty", 1, 1m, -1)));

                // Each test gets a new device, so receipt numbering starts at 1 here and rises by
                // one with each receipt.
                Assert.Equal("1", first.ReceiptNo);
                Assert.Equal("2", second.ReceiptNo);
                Assert.True(first.NipPrinted);
            });
        }

        /// <summary>
        /// A serial link reads only what the printer has sent so far: nothing, from a printer that
        /// does not answer.
        /// </summary>
        private class SilentSerialLink : IComm
        {
            public Ellenia.Core.Gui.FiscalPrinter.Helpers.Type Type => Ellenia.Core.Gui.FiscalPrinter.Helpers.Type.COM;
            public void Open() { }
            public void Write(byte[] data) { }
            public byte[] Read() => new byte[0];
            public int ReadByte() => -1;
            public void Dispose() { }
        }

        [Fact]
        public void APrinterThatDoesNotAnswerFailsToInitialize()
        {
            using (var printer = new NovitusPrinter(new SilentSerialLink(), "0", false, false))
            {
                // Read returning nothing and ReadByte returning -1 mean no reply ever arrives, so
                // Initialize throws.
                Assert.Throws<Exception>(() => printer.Initialize());
            }
        }

        [Fact]
        public void CashGoesInAndOut()
        {
            WithPrinter(printer =>
            {
                printer.AddCash(100m);
                printer.RemoveCash(30m);
                // After 100 in and 30 out the drawer holds 70, so removing 80 throws, while
                // removing exactly 70 succeeds and leaves 0.
                Assert.Throws<Exception>(() => printer.RemoveCash(80m));
                printer.RemoveCash(70m);
            });
        }
    }
}
