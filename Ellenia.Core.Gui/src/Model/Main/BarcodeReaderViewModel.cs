/*
 * Runs a dialog that opens a barcode reader on a serial port and collects in Content everything
 * the reader sends. The port list comes from the ports present on the machine, and the starting
 * port comes from a company setting. The constructor connects at once. After that, the Connection
 * command toggles through OnConnect between acquiring and releasing the reader, and DataReceived
 * stays subscribed only while a reader is held. Closing the dialog releases an open reader and
 * then saves the chosen port back to the setting.
 */
using Ellenia.Core.Gui.Barcode;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View.Main;
using Ellenia.Core.Services.Model;
using System;
using System.IO.Ports;
using System.Linq;
using System.Text;

namespace Ellenia.Core.Gui.Model.Main
{
    public class BarcodeReaderViewModel : DialogModel
    {
        private readonly ISettingsService _maintenanceService;
        /// <summary>
        /// Non-null exactly while connected; IsConnected is derived from it, and only OnConnect
        /// sets or clears it.
        /// </summary>
        private IBarcodeReader _barcodeReader;
        private readonly Setting _comPortSetting;
        private readonly int _companyId;

        private string _portName;
        private string _status;
        private string _content;

        public BarcodeReaderViewModel(int companyId, int barcodeComId)
            : base(new BarcodeReaderView())
        {
            _companyId = companyId;
            _maintenanceService = ServiceLocator.GetService<ISettingsService>();
            _comPortSetting = _maintenanceService.GetSetting(barcodeComId, _companyId);
            _status = "Brak połączenia";

            SaveVisible = false;
            CancelText = "Zamknij";

            // PortNames is filled once from the ports listed at construction, while PortName
            // starts from the stored setting even if that port is not among them.
            PortNames = SerialPort.GetPortNames();
            PortName = _comPortSetting.ToString();

            Connection = new DelegateCommand(OnConnect);

            // Connects immediately with the stored port, so the dialog opens either connected or
            // showing the failure status.
            OnConnect();
        }

        public string[] PortNames { get; set; }

        public string PortName
        {
            get { return _portName; }
            set { SetProperty(ref _portName, value, () => PortName); }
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

        public DelegateCommand Connection { get; set; }

        private void OnConnect()
        {
            if (IsConnected)
            {
                if(_barcodeReader != null)
                {
                    // Unsubscribing before the release stops the released reader from calling back
                    // into this dialog.
                    _barcodeReader.DataReceived -= _barcodeReader_DataReceived;
                }
                BarcodeReader.Release();
                _barcodeReader = null;
                Status = "Brak połączenia";
            }
            else
            {
                // A null result counts as a failed connection: the status reports the error and no
                // handler is attached.
                _barcodeReader = BarcodeReader.Get(PortName);
                Status = string.Format("{0} {1}",
                    _barcodeReader != null ? "Połączono z portem szeregowym" : "Błąd połączenia z portem szeregowym",
                    PortName);
                if(_barcodeReader != null)
                {
                    _barcodeReader.DataReceived += _barcodeReader_DataReceived;
                }
            }
            OnPropertyChanged(() => IsConnected);
        }

        /// <summary>
        /// Appends each chunk as its own line. With Content "A" plus a newline and data "B",
        /// Content becomes A, newline, B, newline. A null Content starts the builder empty.
        /// </summary>
        private void _barcodeReader_DataReceived(object sender, DataReceivedArgs e)
        {
            StringBuilder sb = new StringBuilder(Content);
            sb.AppendLine(e.Data);
            Content = sb.ToString();
        }

        public bool IsConnected
        {
            get { return _barcodeReader != null; }
        }

        public string Content
        {
            get { return _content; }
            set
            {
                SetProperty(ref _content, value, () => Content);
            }
        }

        protected override void OnClosed()
        {
            // OnConnect toggles, so it is called only while connected to take the release branch;
            // settings are saved afterwards either way.
            if (IsConnected)
            {
                OnConnect();
            }
            UpdateSettings();
        }

        private void RaiseCanExecuteCommands()
        {
            Connection.RaiseCanExecuteCommand();
        }

        /// <summary>
        /// The port setting is saved only when the name differs from the stored one and is one of
        /// the setting's items.
        /// </summary>
        private void UpdateSettings()
        {
            try
            {
                // PortName is compared with the setting's string form, the value the constructor
                // loaded, so an unchanged choice writes nothing. The Any check also means the
                // lookup below always finds an item, and that item's key, not the name, is stored.
                if (_comPortSetting.ToString() != PortName && _comPortSetting.Items.Any(x => x.Value == PortName))
                {
                    var item = _comPortSetting.Items.FirstOrDefault(x => x.Value == PortName);
                    _comPortSetting.IntValue = item.Key;
                    _maintenanceService.UpdateSetting(_comPortSetting, _companyId, PrincipalHelper.Identity.Name);
                }
            }
            catch (Exception ex)
            {
                MessageBox.ShowError("Błąd podczas zapisu ustawień chytnika kodów kreskowych", ex);
            }
        }
    }
}
