using System;
using System.IO.Ports;
using Ellenia.Core.Gui.FiscalPrinter.Helpers;
using Ellenia.Core.Services.Model;

namespace Ellenia.Core.Gui.FiscalPrinter
{
    /// <summary>
    /// Makes the printer of the configured protocol over the configured link; the caller owns and
    /// disposes it. POSNET_Posnet and ELZAB have no printer class.
    /// </summary>
    public static class FiscalPrinterManager
    {
        public static IFiscalPrinter GetPrinter(CoreSettings settings)
        {
            // TCP selects the TCP link, and every other comm type falls back to the serial port.
            IComm comm = settings.FiscalPrinterCommType == FiscalPrinterCommType.TCP
                ? (IComm)new TcpClientComm(settings.FiscalPrinterTcpHost, settings.FiscalPrinterTcpPort)
                : new SerialPortComm(settings.FiscalPrinterCOMName, settings.FiscalPrinterBaudRate, settings.FiscalPrinterDataBits,
                    settings.FiscalPrinterStopBits, settings.FiscalPrinterParity, settings.FiscalPrinterHandshake);
            return GetPrinter(settings.FiscalPrinterProtocol, comm, settings.FiscalPrinterTechnicalZeroSymbol,
                settings.FiscalPrinterNipForReceiver, settings.FiscalPrinterOpenDrawerAfterSale);
        }

        /// <summary>
        /// The int is cast without a check, so an unknown value reaches the default case and
        /// throws. This overload always uses serial, with the NIP and drawer options off.
        /// </summary>
        public static IFiscalPrinter GetPrinter(int protocol, string portName, int baudRate, int dataBits, StopBits stopBits, Parity parity, Handshake handshake, string technicalZero)
        {
            return GetPrinter((FiscalPrinterProtocol)protocol, new SerialPortComm(portName, baudRate, dataBits, stopBits, parity, handshake),
                technicalZero, false, false);
        }

        private static IFiscalPrinter GetPrinter(FiscalPrinterProtocol protocol, IComm comm, string technicalZero, bool nipForReceiver, bool openDrawer)
        {
            switch (protocol)
            {
                case FiscalPrinterProtocol.POSNET_Thermal:
                    return new ThermalPrinter(comm, technicalZero, nipForReceiver, openDrawer);
                case FiscalPrinterProtocol.NOVITUS:
                    return new NovitusPrinter(comm, technicalZero, nipForReceiver, openDrawer);
                default:
                    // No printer took ownership of the link, so it is disposed before throwing.
                    comm.Dispose();
                    throw new NotSupportedException(string.Format("Nieobsługiwany protokół drukarki fiskalnej: {0}", protocol));
            }
        }
    }
}
