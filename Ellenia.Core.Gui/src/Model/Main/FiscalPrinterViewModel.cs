/*
 * Runs a dialog that configures and tests a fiscal printer for one company. The constructor reads
 * the printer settings from ISettingsService into fields and seeds the bindable properties from
 * them. The Connection command toggles between Connect, which builds a printer from the current
 * properties plus freshly read serial parameters, and Disconnect. Every other operation command
 * can run only while a printer is held, and each shows its own exceptions in an error box. Setters
 * of CommType, Protocol and Status re-evaluate those commands. Closing the dialog disconnects and
 * then writes changed settings back.
 */
using Ellenia.Core.Gui.Barcode;
using Ellenia.Core.Gui.FiscalPrinter;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Model.FiscalPrinter;
using Ellenia.Core.Gui.View.Main;
using Ellenia.Core.Services.Model;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;

namespace Ellenia.Core.Gui.Model.Main
{
    public class FiscalPrinterViewModel : DialogModel
    {
        private readonly ISettingsService _maintenanceService;

        /// <summary>
        /// Loaded once in the constructor. UpdateSettings writes back only comm type, COM port, TCP
        /// host, TCP port and protocol; the technical zero, NIP and drawer settings are only read
        /// here.
        /// </summary>
        private readonly Setting _commTypeSetting;
        private readonly Setting _comPortSetting;
        private readonly Setting _protocolSetting;
        private readonly Setting _tcpHostSetting;
        private readonly Setting _tcpPortSetting;
        private readonly Setting _technicalZeroSetting;
        private readonly Setting _nipForReceiverSetting;
        private readonly Setting _openDrawerAfterSaleSetting;
        private readonly int _companyId;

        /// <summary>
        /// Non-null exactly while connected; IsConnected and the CanExecute predicates of the
        /// operation commands depend on it.
        /// </summary>
        private IFiscalPrinter _printer;
        private int _commType;
        private string _portName;
        private string _tcpHost;
        private int _tcpPort;
        private int _protocol;
        private string _status;

        public FiscalPrinterViewModel(int companyId)
            : base(new FiscalPrinterView())
        {
            _companyId = companyId;
            _maintenanceService = ServiceLocator.GetService<ISettingsService>();
            _commTypeSetting = _maintenanceService.GetSetting(316, _companyId);
            _comPortSetting = _maintenanceService.GetSetting(302, _companyId);
            _tcpHostSetting = _maintenanceService.GetSetting(317, _companyId);
            _tcpPortSetting = _maintenanceService.GetSetting(318, _companyId);
            _protocolSetting = _maintenanceService.GetSetting(304, _companyId);
            _technicalZeroSetting = _maintenanceService.GetSetting(305, _companyId);
            _nipForReceiverSetting = _maintenanceService.GetSetting(315, _companyId);
            _openDrawerAfterSaleSetting = _maintenanceService.GetSetting(319, _companyId);
            // The field is set directly, while the property setters below raise CanExecute on
            // commands that are not created until later in this constructor, which is why
            // RaiseCanExecuteCommands checks each command for null.
            _status = "Brak połączenia";

            SaveVisible = false;
            CancelText = "Zamknij";

            CommType = _commTypeSetting.IntValue;
            PortNames = SerialPort.GetPortNames();
            PortName = _comPortSetting.ToString();
            TcpHost = _tcpHostSetting.ToString();
            TcpPort = _tcpPortSetting.IntValue;
            // Protocols holds the protocol setting's item values in order. Protocol holds the
            // setting's integer value, which Connect casts to FiscalPrinterProtocol.
            Protocols = _protocolSetting.Items.Select(x => x.Value).ToArray();
            Protocol = _protocolSetting.IntValue;

            PortParameters = new DelegateCommand(OnPortParameters);
            Connection = new DelegateCommand(OnConnect);
            // Each predicate is checked again whenever RaiseCanExecuteCommands runs, which happens
            // on every change of CommType, Protocol or Status.
            SetTime = new DelegateCommand(OnSetTime, () => IsConnected);
            SetCashier = new DelegateCommand(OnSetCashier, () => IsConnected);
            // SetHeaders and MonthlyReport also need Protocol to differ from 2; the other
            // operations only need a connection.
            SetHeaders = new DelegateCommand(OnSetHeaders, () => IsConnected && Protocol != 2);
            SetVatRates = new DelegateCommand(OnSetVatRates, () => IsConnected);
            DailyReport = new DelegateCommand(OnDailyReport, () => IsConnected);
            MonthlyReport = new DelegateCommand(OnMonthlyReport, () => IsConnected && Protocol != 2);
            PeriodicalReport = new DelegateCommand(OnPeriodicalReport, () => IsConnected);
            CashStateReport = new DelegateCommand(OnCashStateReport, () => IsConnected);
            PrintReceipt = new DelegateCommand(OnPrintReceipt, () => IsConnected);
        }

        public IDictionary<int, string> CommTypes
        {
            get
            {
                // A new dictionary is built on every read. Its keys are the CommType values, and
                // key 1 is the TCP entry that OnValidate checks.
                return new Dictionary<int, string>()
                {
                    { 0, "Port szeregowy (COM)" },
                    { 1, "Sieć (TCP)" }
                };
            }
        }

        public int CommType
        {
            get { return _commType; }
            set
            {
                SetProperty(ref _commType, value, () => CommType);
                RaiseCanExecuteCommands();
            }
        }

        public string[] PortNames { get; set; }

        public string PortName
        {
            get { return _portName; }
            set { SetProperty(ref _portName, value, () => PortName); }
        }

        public string TcpHost
        {
            get { return _tcpHost; }
            set { SetProperty(ref _tcpHost, value, () => TcpHost); }
        }

        public int TcpPort
        {
            get { return _tcpPort; }
            set { SetProperty(ref _tcpPort, value, () => TcpPort); }
        }

        public string[] Protocols { get; set; }

        public int Protocol
        {
            get { return _protocol; }
            set
            {
                SetProperty(ref _protocol, value, () => Protocol);
                RaiseCanExecuteCommands();
            }
        }

        public string Status
        {
            get { return _status; }
            set
            {
                SetProperty(ref _status, value, () => Status);
                RaiseCanExecuteCommands();
            }
        }

        public DelegateCommand PortParameters { get; set; }

        private void OnPortParameters()
        {
            // The serial parameters are read fresh rather than cached, so the dialog always opens
            // with the stored values.
            Setting baudRateSetting = _maintenanceService.GetSetting(303, _companyId);
            Setting dataBitsSetting = _maintenanceService.GetSetting(308, _companyId);
            Setting stopBitsSetting = _maintenanceService.GetSetting(309, _companyId);
            Setting paritySetting = _maintenanceService.GetSetting(310, _companyId);
            Setting handshakeSetting = _maintenanceService.GetSetting(311, _companyId);
            
            PortParametersModel viewModel = new PortParametersModel();
            if(viewModel.Show(baudRateSetting.IntValue, dataBitsSetting.IntValue, stopBitsSetting.IntValue,
                paritySetting.IntValue, handshakeSetting.IntValue))
            {
                // A setting is written only when the dialog returns a different value. The enum
                // results for stop bits, parity and handshake are stored as their integer values,
                // which Connect casts back.
                Action<Setting, int> updateSetting = (s, v) =>
                {
                    if(s.IntValue != v)
                    {
                        s.IntValue = v;
                        _maintenanceService.UpdateSetting(s, _companyId, PrincipalHelper.Identity.Name);
                    }
                };
                updateSetting(baudRateSetting, viewModel.BaudRateValue);
                updateSetting(dataBitsSetting, viewModel.DataBitsValue);
                updateSetting(stopBitsSetting, (int)viewModel.StopBitsValue);
                updateSetting(paritySetting, (int)viewModel.ParityValue);
                updateSetting(handshakeSetting, (int)viewModel.HandshakeValue);
            }
        }

        public DelegateCommand Connection { get; set; }

        private void OnConnect()
        {
            // Validation runs before the toggle, so invalid TCP fields block a disconnect as well
            // as a connect.
            if(!RunValidation())
            {
                return;
            }
            if (IsConnected)
            {
                Disconnect();
            }
            else
            {
                Connect();
            }
            // IsConnected is computed, so its change has to be announced explicitly after either
            // branch.
            OnPropertyChanged(() => IsConnected);
        }

        private void Connect()
        {
            try
            {
                // Re-read on every connect, so values saved through PortParameters take effect on
                // the next connection without reopening this dialog.
                Setting baudRateSetting = _maintenanceService.GetSetting(303, _companyId);
                Setting dataBitsSetting = _maintenanceService.GetSetting(308, _companyId);
                Setting stopBitsSetting = _maintenanceService.GetSetting(309, _companyId);
                Setting paritySetting = _maintenanceService.GetSetting(310, _companyId);
                Setting handshakeSetting = _maintenanceService.GetSetting(311, _companyId);
                _printer = FiscalPrinterManager.GetPrinter(new CoreSettings
                    {
                        FiscalPrinterProtocol = (FiscalPrinterProtocol)Protocol,
                        FiscalPrinterCommType = (FiscalPrinterCommType)CommType,
                        FiscalPrinterTcpHost = TcpHost,
                        FiscalPrinterTcpPort = TcpPort,
                        FiscalPrinterCOMName = PortName,
                        FiscalPrinterBaudRate = baudRateSetting.IntValue,
                        FiscalPrinterDataBits = dataBitsSetting.IntValue,
                        FiscalPrinterStopBits = (StopBits)stopBitsSetting.IntValue,
                        FiscalPrinterParity = (Parity)paritySetting.IntValue,
                        FiscalPrinterHandshake = (Handshake)handshakeSetting.IntValue,
                        FiscalPrinterTechnicalZeroSymbol = _technicalZeroSetting.ToString(),
                        FiscalPrinterNipForReceiver = _nipForReceiverSetting.BoolValue,
                        FiscalPrinterOpenDrawerAfterSale = _openDrawerAfterSaleSetting.BoolValue
                    });
                // Initialize returns the printer's name, which goes into the status. Setting
                // Status also refreshes every command's CanExecute.
                string name = _printer.Initialize();
                Status = string.Format("Połączono z: {0}", name);
            }
            catch (Exception ex)
            {
                // Connect is reached only while _printer is null, so if GetPrinter itself throws,
                // this check skips disposal. Exceptions from Dispose are swallowed so the status
                // shows the original error.
                if (_printer != null)
                {
                    try { _printer.Dispose(); } catch (Exception) { }
                }
                _printer = null;
                Status = ex.Message;
            }
        }

        /// <summary>
        /// Handles a null printer, because OnClosed calls it whether or not a connection is open.
        /// The printer is dropped even when Dispose throws, so IsConnected ends false in both
        /// paths.
        /// </summary>
        private void Disconnect()
        {
            try
            {
                if (_printer != null)
                {
                    _printer.Dispose();
                }
                _printer = null;
                Status = "Brak połączenia";
            }
            catch (Exception ex)
            {
                _printer = null;
                Status = ex.Message;
            }
        }

        public bool IsConnected
        {
            get { return _printer != null; }
        }

        public DelegateCommand SetHeaders { get; set; }

        private void OnSetHeaders()
        {
            try
            {
                // The current headers are read from the printer and edited by the dialog through
                // ref; they are written back only when the dialog is confirmed.
                var headers = _printer.GetHeaders();    
                HeadersViewModel viewModel = new HeadersViewModel();
                if(viewModel.Show(ref headers))
                {
                    _printer.SetHeaders(headers);
                }
            }
            catch(Exception ex)
            {
                MessageBox.ShowError("Błąd podczas operacji ustawiania nagłówka paragonu!", ex);
            }
        }

        public DelegateCommand SetTime { get; set; }

        private void OnSetTime()
        {
            try
            {
                // The printer's clock is read first so the dialog opens on that value; the edited
                // value is sent only on confirmation.
                var currentTime = _printer.GetCurrentTime();
                CurrentTimeViewModel viewModel = new CurrentTimeViewModel();
                if(viewModel.Show(ref currentTime))
                {
                    _printer.SetCurrentDateTime(currentTime);
                }
            }
            catch (Exception ex)
            {
                MessageBox.ShowError("Błąd podczas operacji synchronizacji czasu", ex);
            }
        }

        public DelegateCommand SetCashier { get; set; }

        private void OnSetCashier()
        {
            try
            {
                // The dialog opens with the identity's name and "001", and may replace both
                // through ref. The password flag setting is read at login time, not at
                // construction.
                string cashier = PrincipalHelper.Identity.Name;
                string password = "001";
                CashierViewModel viewModel = new CashierViewModel();
                if (viewModel.Show(ref cashier, ref password))
                {
                    Setting cashierWithPasswordSetting = _maintenanceService.GetSetting(313, _companyId);
                    _printer.LoginUser(cashier, password, cashierWithPasswordSetting.BoolValue);
                }
            }
            catch (Exception ex)
            {
                MessageBox.ShowError("Błąd podczas operacji logowania kasjera", ex);
            }
        }

        public DelegateCommand SetVatRates { get; set; }

        private void OnSetVatRates()
        {
            try
            {
                VatRates vatRates = new VatRates();
                // A failed read is swallowed and an empty VatRates is used, so the rates can still
                // be entered when they cannot be read. Only the technical zero setting's
                // Description is passed along with the rates.
                try { vatRates = _printer.GetVatRates(); } catch (Exception) { }
                VatRatesViewModel viewModel = new VatRatesViewModel();
                if(viewModel.Show(vatRates.ToList(7), _technicalZeroSetting.Description))
                {
                    _printer.SetVatRates(viewModel.GetVatRates());
                }
            }
            catch (Exception ex)
            {
                MessageBox.ShowError("Błąd podczas operacji ustawiania stawek VAT", ex);
            }
        }

        public DelegateCommand DailyReport { get; set; }

        private void OnDailyReport()
        {
            try
            {
                _printer.CashDailyReport();
            }
            catch (Exception ex)
            {
                MessageBox.ShowError("Błąd podczas operacji drukowania raportu dziennego", ex);
            }
        }

        public DelegateCommand MonthlyReport { get; set; }

        private void OnMonthlyReport()
        {
            try
            {
                PeriodViewModel viewModel = new PeriodViewModel();
                if(viewModel.Show())
                {
                    // Monthly and periodical reports use the same period dialog and
                    // CashPeriodicalReport, differing only in the ReportType.
                    _printer.CashPeriodicalReport(viewModel.FromDate, viewModel.ToDate, ReportType.MonthlyFiscal);
                }
            }
            catch (Exception ex)
            {
                MessageBox.ShowError("Błąd podczas operacji drukowania raportu miesięcznego", ex);
            }
        }

        public DelegateCommand PeriodicalReport { get; set; }

        private void OnPeriodicalReport()
        {
            try
            {
                PeriodViewModel viewModel = new PeriodViewModel();
                if (viewModel.Show())
                {
                    _printer.CashPeriodicalReport(viewModel.FromDate, viewModel.ToDate, ReportType.PeriodicalFiscal);
                }
            }
            catch (Exception ex)
            {
                MessageBox.ShowError("Błąd podczas operacji drukowania raportu okresowego", ex);
            }
        }

        public DelegateCommand CashStateReport { get; set; }

        private void OnCashStateReport()
        {
            try
            {
                _printer.CashStateReport();
            }
            catch (Exception ex)
            {
                MessageBox.ShowError("Błąd podczas operacji drukowania raportu stanu kasy", ex);
            }
        }

        public DelegateCommand PrintReceipt { get; set; }

        private void OnPrintReceipt()
        {
            try
            {
                // The question is shown only when the printer reports fiscal mode. Otherwise the
                // short-circuit goes straight to the receipt dialog.
                if(!_printer.GetStatus().FiscalMode ||
                    MessageBox.ShowQuestion("Drukarka jest w trybie fiskalnym? Czy na pewno chcesz wykonać operację drukowania paragonu?"))
                {
                    ReceiptViewModel viewModel = new ReceiptViewModel();
                    // Unlike OnSetVatRates there is no fallback here: a failed rate read ends in
                    // the error box.
                    VatRates vatRates = _printer.GetVatRates();
                    CompanyIdentity identity = PrincipalHelper.Identity;     
                    if (viewModel.Show(vatRates))
                    {
                        // A one-item receipt built from the dialog's values with the unit "szt.".
                        // The company id and user name come from the current identity.
                        Receipt receipt = new Receipt(new[] {
                                new ReceiptItem() 
                                { 
                                    Name = viewModel.Name, 
                                    Quantity = (decimal)viewModel.Quantity, 
                                    Unit = "szt.", 
                                    Price = viewModel.Price, 
                                    VAT = viewModel.Vat 
                                } }, 
                            identity.Company.Id, identity.Name, null, 
                            viewModel.Nip != null ? viewModel.Nip.Trim(new[] { '_', '-', ' ' }) : null, 
                            viewModel.PaymentType);
                        _printer.Receipt(receipt);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.ShowError("Błąd podczas operacji drukowania paragonu", ex);
            }
        }

        protected override bool OnValidate(int page)
        {
            Validate(() => TcpPort, x => CommType == 1 && x == 0, "Wprowadź poprawny numer portu");
            Validate(() => TcpHost, x =>
            {
                IPAddress ipAddress;
                return CommType == 1 && !IPAddress.TryParse(x, out ipAddress);
            }, "Wprowadź poprawny adres IP");
            return base.OnValidate(page);
        }

        protected override void OnClosed()
        {
            // Disconnect runs first so the printer is released even if saving fails. Settings are
            // saved whether or not a connection was ever made.
            Disconnect();
            UpdateSettings();
        }

        /// <summary>
        /// The constructor's property setters call this before the commands exist, hence a null
        /// check on each command.
        /// </summary>
        private void RaiseCanExecuteCommands()
        {
            if (Connection != null)
            {
                Connection.RaiseCanExecuteCommand();
            }
            if (SetTime != null)
            {
                SetTime.RaiseCanExecuteCommand();
            }
            if (SetCashier != null)
            {
                SetCashier.RaiseCanExecuteCommand();
            }
            if (SetHeaders != null)
            {
                SetHeaders.RaiseCanExecuteCommand();
            }
            if (SetVatRates != null)
            {
                SetVatRates.RaiseCanExecuteCommand();
            }
            if (DailyReport != null)
            {
                DailyReport.RaiseCanExecuteCommand();
            }
            if (MonthlyReport != null)
            {
                MonthlyReport.RaiseCanExecuteCommand();
            }
            if (PeriodicalReport != null)
            {
                PeriodicalReport.RaiseCanExecuteCommand();
            }
            if (CashStateReport != null)
            {
                CashStateReport.RaiseCanExecuteCommand();
            }
            if (PrintReceipt != null)
            {
                PrintReceipt.RaiseCanExecuteCommand();
            }
        }

        private void UpdateSettings()
        {
            try
            {
                // Each setting is written only when it differs from the loaded value. An exception
                // stops the remaining writes, and a single error box is shown.
                if(_commTypeSetting.IntValue != CommType)
                {
                    _commTypeSetting.IntValue = CommType;
                    _maintenanceService.UpdateSetting(_commTypeSetting, _companyId, PrincipalHelper.Identity.Name);
                }
                // The COM port is stored as the key of the item whose value matches PortName. A
                // name that matches no item is not saved.
                if(_comPortSetting.ToString() != PortName && _comPortSetting.Items.Any(x => x.Value == PortName))
                {
                    var item = _comPortSetting.Items.FirstOrDefault(x => x.Value == PortName);
                    _comPortSetting.IntValue = item.Key;
                    _maintenanceService.UpdateSetting(_comPortSetting, _companyId, PrincipalHelper.Identity.Name);
                }
                if (_tcpHostSetting.ToString() != TcpHost)
                {
                    // The host is stored through Value as a string, unlike the integer-valued
                    // settings around it.
                    _tcpHostSetting.Value = TcpHost;
                    _maintenanceService.UpdateSetting(_tcpHostSetting, _companyId, PrincipalHelper.Identity.Name);
                }
                if(_tcpPortSetting.IntValue != TcpPort)
                {
                    _tcpPortSetting.IntValue = TcpPort;
                    _maintenanceService.UpdateSetting(_tcpPortSetting, _companyId, PrincipalHelper.Identity.Name);
                }
                if(_protocolSetting.IntValue != Protocol)
                {
                    _protocolSetting.IntValue = Protocol;
                    _maintenanceService.UpdateSetting(_protocolSetting, _companyId, PrincipalHelper.Identity.Name);
                }
            }
            catch (Exception ex)
            {
                MessageBox.ShowError("Błąd podczas zapisu ustawień drukarki fiskalnej", ex);
            }
        }
    }
}
