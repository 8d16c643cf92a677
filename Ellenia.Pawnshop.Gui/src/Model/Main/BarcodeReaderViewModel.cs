/*
 * Lets the user connect a serial-port barcode reader and watch what it scans. On close it
 * disconnects and stores the chosen port in configuration. The constructor loads the stored port
 * setting, lists the machine's serial ports and selects the stored port. It then calls OnConnect
 * at once, so the dialog opens already trying to connect. OnConnect works as a toggle keyed on
 * whether _barcodeReader is null. While connected, each DataReceived event appends one line to
 * Content.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Ellenia.Core.Gui.Barcode;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.View.Main;
using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Gui.Model.Main {
    public class BarcodeReaderViewModel : DialogModel {

        private IConfigurationService _configurationService;
        private IBarcodeReader _barcodeReader;
        private Setting _comPortSetting;
        private string _portName;
        private string _status;
        private string _content;

        public BarcodeReaderViewModel()
            : base(new BarcodeReaderView()) {

            _configurationService = ServiceLocator.GetService<IConfigurationService>();
            // The setting's ToString gives the current port name, and its Items map keys to port
            // names; UpdateSettings later writes back a key from Items, not the name itself.
            _comPortSetting = _configurationService.GetSetting(403, Global.PawnshopId);

            _status= "Brak połączenia";

            SaveVisible = false;
            CancelText = "Zamknij";

            // The port list is read once here, so a port plugged in while the dialog is open does
            // not appear until it is reopened.
            PortNames = System.IO.Ports.SerialPort.GetPortNames();
            PortName = _comPortSetting.ToString();

            Connection = new DelegateCommand(OnConnect);

            OnConnect();
        }

        public string[] PortNames { get; set; }

        public string PortName {
            get { return _portName; }
            set {
                SetProperty(ref _portName, value, () => PortName);
            }
        }

        public string Status {
            get { return _status; }
            set {
                SetProperty(ref _status, value, () => Status);
                // Status is set after every connect or disconnect, so refreshing the Connection
                // command's can-execute state here keeps the button in step with the connection.
                RaiseCanExecuteCommands();
            }
        }

        public DelegateCommand Connection { get; set; }

        private void OnConnect() {
            // Acts as a toggle: a connected reader is detached and released, otherwise a reader is
            // requested for the selected PortName.
            if (IsConnected) {
                if (_barcodeReader != null) {
                    // The handler is detached before Release so this dialog receives no further
                    // scans once it reports being disconnected.
                    _barcodeReader.DataReceived -= _barcodeReader_DataReceived;
                }
                BarcodeReader.Release();
                _barcodeReader = null;

                Status = "Brak połączenia";

            } else {
                // Get returning null means the port could not be opened; IsConnected then stays
                // false and Status shows the failure followed by the port name, e.g. the error
                // text plus " COM3".
                _barcodeReader = BarcodeReader.Get(PortName);

                Status = string.Format("{0} {1}",
                                       _barcodeReader != null ? "Połączono z portem szeregowym" : "Błąd połączenia z portem szeregowym",
                                       PortName);


                if (_barcodeReader != null)
                {
                    _barcodeReader.DataReceived += _barcodeReader_DataReceived;
                }
            }

            // IsConnected is computed from _barcodeReader and has no setter, so its change has to
            // be announced by hand after either branch.
            OnPropertyChanged(()=>IsConnected);
            
        }

        
        /// <summary>
        /// Rebuilds Content with the new data as one more line, e.g. "A\r\n" plus data "B" gives
        /// "A\r\nB\r\n"; while Content is still null the builder starts empty.
        /// </summary>
        void _barcodeReader_DataReceived(object sender, DataReceivedArgs e) {
            var content = new StringBuilder(Content);
            content.AppendLine(e.Data);
            Content = content.ToString();
        }

        public bool IsConnected {
            get { return _barcodeReader != null; }
        }

        public string Content {
            get { return _content; }
            set { SetProperty(ref _content, value, () => Content); }
        }

        protected override void OnClosed()
        {
            // Calling OnConnect while connected disconnects, so the port is released before the
            // settings are saved.
            if (IsConnected)
            {
                OnConnect();
            }
            // Runs on every close, whether or not a connection was made.
            UpdateSettings();
        }

        #region Helpers

        private void RaiseCanExecuteCommands(){
            Connection.RaiseCanExecuteCommand();
        }

        private void UpdateSettings() {
            try {

                if (_comPortSetting.ToString() != PortName && _comPortSetting.Items.Any(x => x.Value == PortName)) {
                    // Only a port name listed in the setting's Items can be saved; any other name
                    // leaves the stored port unchanged.
                    var val = _comPortSetting.Items.FirstOrDefault(x => x.Value == PortName);
                    _comPortSetting.IntValue = val.Key;
                    _configurationService.UpdateSetting(_comPortSetting, Global.PawnshopId, PrincipalHelper.Identity.Name);
                }
                // Global.Reset runs even when no setting was written.
                Global.Reset();
            } catch (Exception x) {
                // A save failure is reported to the user instead of being thrown out of OnClosed.
                MessageBox.ShowError("Błąd podczas zapisu ustawień chytnika kodów kreskowych", x);
            }
        }

        #endregion
    }
}
