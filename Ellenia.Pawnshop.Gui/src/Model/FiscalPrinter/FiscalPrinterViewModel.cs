/*
 * Drives a fiscal printer over a serial port from a dialog that has no save button, only a close
 * button. The constructor reads the port, protocol and technical zero settings for the pawnshop
 * and builds the commands; all but PortParameters and Connection can run only while _printer is
 * set. Connect and Disconnect change _printer and then assign Status, whose setter re-evaluates
 * every command, so the buttons follow the connection state. Each printer operation catches its
 * own errors and shows them in a message box, leaving the connection open. Closing the dialog
 * disconnects and saves a changed port or protocol.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Windows.Input;

using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.FiscalPrinter;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Gui.View.FiscalPrinter;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Customers;

namespace Ellenia.Pawnshop.Gui.Model.FiscalPrinter {
    public class FiscalPrinterViewModel : DialogModel {
        private IConfigurationService _configurationService;

        /// <summary>
        /// Null means not connected; IsConnected and the enabled state of the printer commands are
        /// derived from it.
        /// </summary>
        private IFiscalPrinter _printer;
        private Setting _comPortSetting;
        private Setting _protocolSetting;
        private Setting _technicalZeroSetting;

        private string _portName;
        private int _protocol;

        private string _status;

        public FiscalPrinterViewModel()
            : base(new FiscalPrinterView()) {
            _configurationService = ServiceLocator.GetService<IConfigurationService>();

            _comPortSetting = _configurationService.GetSetting(302, Global.PawnshopId);
            _protocolSetting = _configurationService.GetSetting(304, Global.PawnshopId);
            _technicalZeroSetting = _configurationService.GetSetting(305, Global.PawnshopId);

            _status = "Brak połączenia";

            SaveVisible = false;
            CancelText = "Zamknij";

            PortNames = SerialPort.GetPortNames();
            // The port is held as the setting's text form, and UpdateSettings compares against the
            // same form to detect a change.
            PortName = _comPortSetting.ToString();
            // Protocol choices are the setting's item values, and the current choice is the
            // setting's integer value.
            Protocols = _protocolSetting.Items.Select(x => x.Value).ToArray();
            Protocol = _protocolSetting.IntValue;

            PortParameters = new DelegateCommand(OnPortParameters);
            Connection = new DelegateCommand(OnConnect);
            // These commands are re-queried only when Status changes, through
            // RaiseCanExecuteCommands.
            SetTime = new DelegateCommand(OnSetTime, () => IsConnected);
            SetCashier = new DelegateCommand(OnSetCashier, () => IsConnected);
            SetHeaders = new DelegateCommand(OnSetHeaders, () => IsConnected);
            SetVatRates = new DelegateCommand(OnSetVatRates, () => IsConnected);
            DailyReport = new DelegateCommand(OnDailyReport, () => IsConnected);
            MonthlyReport = new DelegateCommand(OnMonthlyReport, () => IsConnected);
            PeriodicalReport = new DelegateCommand(OnPeriodicalReport, () => IsConnected);
            CashStateReport = new DelegateCommand(OnCashStateReport, () => IsConnected);
            PrintReceipt = new DelegateCommand(OnPrintReceipt, () => IsConnected);
        }

        public string[] PortNames { get; set; }

        public string PortName {
            get { return _portName; }
            set { SetProperty(ref _portName, value, () => PortName); }
        }

        public string[] Protocols { get; set; }

        public int Protocol {
            get { return _protocol; }
            set { SetProperty(ref _protocol, value, () => Protocol); }
        }

        public string Status {
            get { return _status; }
            set {
                SetProperty(ref _status, value, () => Status);
                // Status is assigned after every connect or disconnect attempt, so this is what
                // refreshes the commands' enabled state.
                RaiseCanExecuteCommands();
            }
        }

        public DelegateCommand PortParameters { get; set; }

        private void OnPortParameters() {
            var model = new PortParametersModel();
            model.Show();
        }

        public DelegateCommand Connection { get; set; }

        private void OnConnect() {
            if (IsConnected) {
                Disconnect();
            } else {
                Connect();
            }
            // IsConnected has no setter, so its change is announced here explicitly after either
            // branch.
            OnPropertyChanged(() => IsConnected);
        }

        private void Connect() {
            try {
                // Serial line parameters come from global settings; only the protocol and port
                // name come from this dialog.
                _printer = FiscalPrinterManager.GetPrinter(
                    Protocol,
                    PortName,
                    Global.Settings.FiscalPrinterBaudRate,
                    Global.Settings.FiscalPrinterDataBits,
                    Global.Settings.FiscalPrinterStopBits,
                    Global.Settings.FiscalPrinterParity,
                    Global.Settings.FiscalPrinterHandshake,
                    _technicalZeroSetting.ToString());

                string printerType = _printer.Initialize();
                Status = String.Format("Połączono z: {0}", printerType);

            } catch (Exception ex) {
                // If creation succeeded but Initialize failed, the half-open printer is disposed
                // and any dispose error is ignored. The original exception message is therefore
                // the one shown in Status.
                if (_printer != null) {
                    try {
                        _printer.Dispose();
                    } catch (Exception) {
                    }
                }
                _printer = null;
                Status = ex.Message;
            }
        }

        private void Disconnect() {
            try {
                // _printer is cleared on both paths, so a failed dispose still leaves the dialog
                // disconnected.
                _printer.Dispose();
                _printer = null;

                Status = "Brak połączenia";
            } catch (Exception ex) {
                _printer = null;
                Status = ex.Message;
            }
        }

        public bool IsConnected {
            get { return (_printer != null); }
        }

        public DelegateCommand SetHeaders { get; set; }

        private void OnSetHeaders() {
            try {
                var headers = _printer.GetHeaders();

                var model = new HeadersViewModel();
                // The headers read from the printer are edited in place through ref and written
                // back only if the dialog is confirmed.
                if (model.Show(ref headers)) {
                    _printer.SetHeaders(headers);
                }
            } catch (Exception ex) {
                MessageBox.ShowError("Błąd podczas operacji ustawiania nagłówka paragonu!", ex);
            }
        }

        public DelegateCommand SetTime { get; set; }

        private void OnSetTime() {
            try {
                DateTime dt = _printer.GetCurrentTime();

                var model = new CurrentTimeViewModel();
                // The printer clock follows the same pattern: read it, edit it, and write it back;
                // a cancelled dialog leaves the printer untouched.
                if (model.Show(ref dt)) {
                    _printer.SetCurrentDateTime(dt);
                }
            } catch (Exception ex) {
                MessageBox.ShowError("Błąd podczas operacji synchronizacji czasu", ex);
            }
        }

        public DelegateCommand SetCashier { get; set; }

        private void OnSetCashier() {
            try {
                string name = PrincipalHelper.Identity.Name;
                // Name and password are prefilled defaults that the dialog may change through ref
                // before the login is sent.
                string password = "001";

                var model = new CashierViewModel();
                if (model.Show(ref name, ref password)) {
                    _printer.LoginUser(name, password, Global.Settings.FiscalPrinterLoginPrint);
                }
            } catch (Exception ex) {
                MessageBox.ShowError("Błąd podczas operacji logowania kasjera", ex);
            }
        }

        public DelegateCommand SetVatRates { get; set; }

        private void OnSetVatRates() {
            try {
                var rates = new VatRates();
                // A failed read is ignored, so the editor opens with a newly constructed rate set
                // instead of aborting.
                try {
                    rates = _printer.GetVatRates();
                } catch (Exception) {
                }

                var model = new VatRatesViewModel();
                // The technical zero setting's description is passed to the editor along with the
                // current rates.
                if (model.Show(rates.ToList(7), _technicalZeroSetting.Description)) {
                    _printer.SetVatRates(model.GetVatRates());
                }
            } catch (Exception ex) {
                MessageBox.ShowError("Błąd podczas operacji ustawiania stawek VAT", ex);
            }
        }

        public DelegateCommand DailyReport { get; set; }

        private void OnDailyReport() {
            try {
                _printer.CashDailyReport();
            } catch (Exception ex) {
                MessageBox.ShowError("Błąd podczas operacji drukowania raportu dziennego", ex);
            }
        }

        public DelegateCommand MonthlyReport { get; set; }

        private void OnMonthlyReport() {
            try {
                var model = new PeriodViewModel();
                if (model.Show()) {
                    // Monthly and periodical reports share the same date-range dialog and differ
                    // only in the report type passed.
                    _printer.CashPeriodicalReport(model.FromDate, model.ToDate, ReportType.Monthly);
                }
            } catch (Exception ex) {
                MessageBox.ShowError("Błąd podczas operacji drukowania raportu miesięcznego", ex);
            }
        }

        public DelegateCommand PeriodicalReport { get; set; }

        private void OnPeriodicalReport() {
            try {
                var model = new PeriodViewModel();
                if (model.Show()) {
                    _printer.CashPeriodicalReport(model.FromDate, model.ToDate, ReportType.Periodical);
                }
            } catch (Exception ex) {
                MessageBox.ShowError("Błąd podczas operacji drukowania raportu okresowego", ex);
            }
        }

        public DelegateCommand CashStateReport { get; set; }

        private void OnCashStateReport() {
            try {
                _printer.CashStateReport();
            } catch (Exception ex) {
                MessageBox.ShowError("Błąd podczas operacji drukowania raportu stanu kasy", ex);
            }
        }

        public DelegateCommand PrintReceipt { get; set; }

        private void OnPrintReceipt() {
            try {
                // In fiscal mode the user must confirm before a receipt is printed; declining
                // returns without printing.
                if (_printer.GetStatus().FiscalMode) {
                    if (!MessageBox.ShowQuestion("Drukarka jest w trybie fiskalnym? Czy na pewno chcesz wykonać operację drukowania paragonu?"))
                        return;
                }

                var model = new ReceiptViewModel();
                var rates = _printer.GetVatRates();

                if (model.Show(rates)) {
                    // The receipt holds exactly one line, built from the dialog's name, quantity,
                    // price and VAT, with a fixed unit.
                    var receipt = new Receipt(new[] {
                        new ReceiptItem {
                            Name = model.Name,
                            Quantity = model.Quantity,
                            Unit = "szt.",
                            Price = model.Price,
                            VAT = model.Vat
                        }});

                    _printer.Receipt(receipt);
                }
            } catch (Exception ex) {
                MessageBox.ShowError("Błąd podczas operacji drukowania paragonu", ex);
            }
        }

        protected override void OnClosed() {
            // Disconnect runs first, so the printer is disposed before the settings are saved and
            // global state is reset.
            Disconnect();
            UpdateSettings();
        }

        private void RaiseCanExecuteCommands() {
            Connection.RaiseCanExecuteCommand();
            SetTime.RaiseCanExecuteCommand();
            SetCashier.RaiseCanExecuteCommand();
            SetHeaders.RaiseCanExecuteCommand();
            SetVatRates.RaiseCanExecuteCommand();
            DailyReport.RaiseCanExecuteCommand();
            MonthlyReport.RaiseCanExecuteCommand();
            PeriodicalReport.RaiseCanExecuteCommand();
            CashStateReport.RaiseCanExecuteCommand();
            PrintReceipt.RaiseCanExecuteCommand();
        }

        private void UpdateSettings() {
            try {
                // A new port is saved only if it matches one of the setting's item values, and the
                // setting stores that item's key, not the name. For example choosing "COM3" stores
                // the key of the item whose value is "COM3"; a port absent from that list is not
                // saved.
                if (_comPortSetting.ToString() != PortName && _comPortSetting.Items.Any(x => x.Value == PortName)) {
                    var portNo = _comPortSetting.Items.FirstOrDefault(x => x.Value == PortName);
                    _comPortSetting.IntValue = portNo.Key;

                    _configurationService.UpdateSetting(_comPortSetting, Global.PawnshopId, PrincipalHelper.Identity.Name);
                }
                // The protocol is stored directly as the setting's integer value when it differs.
                if (_protocolSetting.IntValue != Protocol) {
                    _protocolSetting.IntValue = Protocol;
                    _configurationService.UpdateSetting(_protocolSetting, Global.PawnshopId, PrincipalHelper.Identity.Name);
                }
                // Runs after the updates even when nothing was saved. A failure anywhere in this
                // method is reported rather than thrown, since it runs while the dialog closes.
                Global.Reset();
            } catch (Exception ex) {
                MessageBox.ShowError("Błąd podczas zapisu ustawień drukarki fiskalnej", ex);
            }
        }
    }
}
