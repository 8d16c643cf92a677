/*
 * Backs the login screen. The constructor takes services from the ServiceLocator, fills in the
 * version, welcome text and last user, then runs CheckLicence, which sets the licence banner and
 * can disable login. OnLogin checks the fields and authenticates. It then logs the cashier into
 * the fiscal printer and attaches the barcode reader, each only when the settings turn it on. On
 * success it sets the principal and raises UserLogged. The update, licence, changelog and
 * regulations commands are side paths: the update one writes an installer and shuts the
 * application down, and the licence dialog's callback reruns CheckLicence.
 */
using System;
using System.Windows;
using Ellenia.Core.Gui.FiscalPrinter;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.Helpers;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using MessageBox = Ellenia.Core.Gui.Model.Base.MessageBox;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class StartupViewModel : ViewModel
    {
        /// <summary>
        /// Set once in the constructor. The maintenance service authenticates and downloads
        /// updates, and the configuration service stores the viewed changelog version.
        /// </summary>
        private IConfigurationService _configurationService;
        private IMaintenanceService _maintenanceService;
        private IEventsService _eventsService;

        private bool _isVisible;
        private string _version;

        private string _user;
        private string _userToolTip;
        private bool _userError;
        private string _password;
        private string _passwordToolTip;
        private bool _passwordError;
        private bool _loginEnabled;
        private bool _updateVisible;
        private string _updateInfo;
        private bool _licenceVisible;
        private string _licenceInfo;
        private string _licenceInfo2;
        private string _licenceCmd;
        private bool _changelogVisible;
        private bool _licenseFlashing;
        public string _welcome;

        public StartupViewModel()
        {
            _configurationService = ServiceLocator.GetService<IConfigurationService>();
            _maintenanceService = ServiceLocator.GetService<IMaintenanceService>();
            _eventsService = ServiceLocator.GetService<IEventsService>();

            LoginCommand = new DelegateCommand(OnLogin);
            UpdateCommand = new DelegateCommand(OnUpdate);
            LicenceCommand = new DelegateCommand(OnLicence);
            HelpChangelogCommand = new DelegateCommand(OnHelpChangelog);
            NewRegulationsCommand = new DelegateCommand(OnNewRegulations);

            IsVisible = true;
            Version = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString(3);
            Welcome = string.Format(Ellenia.Pawnshop.Gui.Properties.Resources.APP_WELCOME, "Lombard.net");
            User = Global.Settings.LastLoggedUser;
            LoginEnabled = true;

            // The changelog link shows until the stored version equals the running one: stored
            // "2.5.0" against running "2.5.1" shows it.
            ChangelogVisible = Global.Settings.LastViewedChangelog != Version;
            // Runs last so it can override the LoginEnabled set just above when a demo has
            // expired.
            CheckLicence();
        }

        /// <summary>
        /// Raised only at the very end of a login that passed every check.
        /// </summary>
        public event EventHandler UserLogged;

        public bool IsVisible
        {
            get { return _isVisible; }
            set { SetProperty(ref _isVisible, value, () => IsVisible); }
        }

        public string Version
        {
            get { return _version; }
            set { SetProperty(ref _version, value, () => Version); }
        }

        public string User
        {
            get { return _user; }
            set { SetProperty(ref _user, value, () => User); }
        }

        public string UserToolTip
        {
            get { return _userToolTip; }
            set { SetProperty(ref _userToolTip, value, () => UserToolTip); }
        }

        public bool UserError
        {
            get { return _userError; }
            set { SetProperty(ref _userError, value, () => UserError); }
        }

        public string Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value, () => Password); }
        }

        public string PasswordToolTip
        {
            get { return _passwordToolTip; }
            set { SetProperty(ref _passwordToolTip, value, () => PasswordToolTip); }
        }

        public bool PasswordError
        {
            get { return _passwordError; }
            set { SetProperty(ref _passwordError, value, () => PasswordError); }
        }

        public bool LoginEnabled
        {
            get { return _loginEnabled; }
            set { SetProperty(ref _loginEnabled, value, () => LoginEnabled); }
        }

        public bool UpdateVisible
        {
            get { return _updateVisible; }
            set { SetProperty(ref _updateVisible, value, () => UpdateVisible); }
        }

        public string UpdateInfo
        {
            get { return _updateInfo; }
            set { SetProperty(ref _updateInfo, value, () => UpdateInfo); }
        }

        public bool LicenceVisible
        {
            get { return _licenceVisible; }
            set { SetProperty(ref _licenceVisible, value, () => LicenceVisible); }
        }

        public string LicenceInfo
        {
            get { return _licenceInfo; }
            set { SetProperty(ref _licenceInfo, value, () => LicenceInfo); }
        }

        public string LicenceInfo2
        {
            get { return _licenceInfo2; }
            set { SetProperty(ref _licenceInfo2, value, () => LicenceInfo2); }
        }

        public string LicenceCmd
        {
            get { return _licenceCmd; }
            set { SetProperty(ref _licenceCmd, value, () => LicenceCmd); }
        }

        public bool ChangelogVisible
        {
            get { return _changelogVisible; }
            set { SetProperty(ref _changelogVisible, value, () => ChangelogVisible); }
        }
        
        public bool LicenseFlashing
        {
            get { return _licenseFlashing; }
            set { SetProperty(ref _licenseFlashing, value, () => LicenseFlashing); }
        }

        /// <summary>
        /// Worked out from the clock on each read and true only before a fixed date. It raises no
        /// change notification, so the view learns its value only when it reads it.
        /// </summary>
        public bool NewRegulations
        {
            get { return DateTime.Now < new DateTime(2016, 4, 15); }
        }
        
        public string Welcome
        {
            get { return _welcome; }
            set { SetProperty(ref _welcome, value, () => Welcome); }
        }

        #region Commands

        public System.Windows.Input.ICommand LoginCommand { get; set; }
        /// <summary>
        /// Each failed check returns early and leaves its message in a bound tooltip.
        /// Authentication must come before the device steps, because the printer login uses the
        /// context's Symbol.
        /// </summary>
        private void OnLogin()
        {
            UserError = false;
            UserToolTip = null;
            PasswordError = false;
            PasswordToolTip = null;
            // Whitespace-only input counts as empty, so a user of "  " fails here before any
            // service is called.
            if (string.IsNullOrWhiteSpace(User))
            {
                UserError = true;
                UserToolTip = Resources.APP_LOGIN_EMPTY_SYMBOL;
                return;
            }
            if (string.IsNullOrWhiteSpace(Password))
            {
                PasswordError = true;
                PasswordToolTip = Resources.APP_LOGIN_EMPTY_PWD;
                return;
            }

            var context = _maintenanceService.Authenticate(User, Password, Global.PawnshopId);
            // A failed authentication is marked on the password field only, whether the user or
            // the password was wrong.
            if (!context.IsAuthenticated)
            {
                PasswordError = true;
                PasswordToolTip = Resources.APP_LOGIN_INVALID_SYMBOL_OR_PWD;
                return;
            }
						// A licence id of 0 falls back to the pawnshop's own id: licence 0 and
						// pawnshop 12 give the printer the POS id "12".
						var pawnshopId=Gui.App.License.Id==0?Global.Pawnshop.Id:Gui.App.License.Id;
            // A device failure does not have to stop the login. The user can answer yes to go on
            // without the device, while no ends the attempt with a tooltip.
            if (!FiscalPrinterCashierLogin(context.Symbol, pawnshopId.ToString())
                && !MessageBox.ShowQuestion(Resources.APP_FISCAL_PRINTER_CONNECT_ERROR))
            {
                PasswordError = true;
                PasswordToolTip = Resources.APP_FISCAL_PRINTER_CONNECT_ERROR_TOOLTIP;
                return;
            }
            if (!BarcodeReaderInitialize()
                && !MessageBox.ShowQuestion(Resources.APP_BARCODE_READER_CONNECT_ERROR))
            {
                PasswordError = true;
                PasswordToolTip = Resources.APP_BARCODE_READER_CONNECT_ERROR_TOOLTIP;
                return;
            }

            // The principal is set only after every check passes, so an attempt stopped earlier
            // sets no identity. The password is then cleared from the bound property.
            PrincipalHelper.SetPrincipal(new CompanyPrincipal(new CompanyIdentity(context, Global.Pawnshop), context.Permissions));
            Password = string.Empty;
            UserError = false;
            UserToolTip = null;
            PasswordError = false;
            PasswordToolTip = null;
            if (UserLogged != null) UserLogged(this, new EventArgs());
        }

        public System.Windows.Input.ICommand UpdateCommand { get; set; }
        private void OnUpdate()
        {
            // Does nothing when no update was announced or when its file name has no name part.
            if (App.Update != null)
            {
                string fileName = System.IO.Path.GetFileName(App.Update.FileName);
                if (string.IsNullOrEmpty(fileName))
                    return;
                // The installer is written to the temp directory under its own name, and
                // FileMode.Create replaces any earlier copy there.
                string tempPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), fileName);

                using (System.IO.FileStream fs = new System.IO.FileStream(tempPath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite))
                using (System.IO.BinaryWriter fw = new System.IO.BinaryWriter(fs))
                {
                    var bytes = _maintenanceService.GetUpdate(App.Update);
                    fw.Write(bytes);
                }

                // The installer is started with /SILENT and the application shuts down at once,
                // without waiting for the installer.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo() { FileName = tempPath, Arguments = "/SILENT" });
                Application.Current.Shutdown();
            }

        }

        public System.Windows.Input.ICommand LicenceCommand { get; set; }
        private void OnLicence()
        {
            // The dialog's callback stores the new licence and reruns CheckLicence, so the banner
            // and the login button update without a restart.
            var model = new Core.Gui.Model.LicenseViewModel(null, l => { App.License = l; CheckLicence(); });
            model.Show();
        }

        public System.Windows.Input.ICommand HelpChangelogCommand { get; set; }
        private void OnHelpChangelog()
        {
            try
            {
                System.Diagnostics.Process.Start(AppDomain.CurrentDomain.BaseDirectory + "Help\\historia zmian.pdf");
                // The running version is saved as setting 209 only after the PDF has opened. A
                // failure at any step leaves the link visible and shows an error instead.
                Setting setting = _configurationService.GetSetting(209, Global.PawnshopId);
                setting.Value = Version;
                _configurationService.UpdateSetting(setting, Global.PawnshopId, null);
                ChangelogVisible = false;
            }
            catch (Exception ex)
            {
                MessageBox.ShowError("Wystąpił błąd podczas otwierania dokumentacji programu", ex);
            }
        }


        public System.Windows.Input.ICommand NewRegulationsCommand { get; set; }
        private void OnNewRegulations()
        {
            // A failure to open the page is shown as an error and goes no further.
            try
            {
                System.Diagnostics.Process.Start("http://isap.sejm.gov.pl/DetailsServlet?id=WDU20150001357");
            }
            catch (Exception ex)
            {
                MessageBox.ShowError("Wystąpił błąd podczas otwierania strony internetowej", ex);
            }
        }

        #endregion

        #region Licence

        /// <summary>
        /// Resets login and the banner first, so each call, including the one from the licence
        /// dialog, starts clean before the remaining days are applied.
        /// </summary>
        internal void CheckLicence()
        {
            LoginEnabled = true;
            LicenceVisible = false;

            var license = Gui.App.License;

            // leftDays drives every branch: 0 or less means ended, 1 to 7 means a flashing
            // warning, and more than 7 means normal.
            var leftDays = license.LeftDays(DateTime.Today);
            if (license.IsDemo)
            {
                LicenceVisible = true;
                // An expired demo disables login, and both banner lines show the licence's Address
                // when it is set, else the demo-ended text.
                if (leftDays <= 0)
                {
                    string info;
                    LicenceInfo2 = info = license.Address ?? Resources.APP_DEMO_ENDED;
                    LicenceInfo = info;
                    LicenseFlashing = true;
                    LoginEnabled = false;
                }
                else if (leftDays <= 7)
                {
                    LicenseFlashing = true;
                    LicenceInfo = LicenceInfo2 = string.Format(Resources.APP_DEMO_ENDING, leftDays);
                }
                else
                {
                    LicenceInfo = LicenceInfo2 = Resources.APP_DEMO;
                }

                LicenceCmd = Resources.APP_ORDER_PROGRAM;
            }
            else
            {
                // A full licence's banner stays hidden unless at most 7 days remain. With 3 days
                // the updates-ending text gets 3, and with 0 or less the ended text shows; login
                // stays enabled either way.
                LicenceInfo = string.Format("{0}  {1}", license.Name, license.Address);

                if (leftDays <= 7)
                {
                    LicenseFlashing = true;
                    LicenceVisible = true;

                    LicenceCmd = Resources.APP_ORDER_UPDATES;

                    if (leftDays <= 0)
                        LicenceInfo2 = Resources.APP_UPDATES_ENDED;
                    else
                        LicenceInfo2 = string.Format(Resources.APP_UPDATES_ENDING, leftDays);
                }
            }

            // The update offer shows only while days remain, for demo and full licences alike.
            if (App.Update != null && leftDays > 0)
            {
                UpdateVisible = true;
                UpdateInfo = string.Format(Resources.APP_VERSION, App.Update.Version.ToString(3));
            }
        }

        private bool FiscalPrinterCashierLogin(string userLogin, string posId)
        {
            // Returns true when no fiscal printer is configured, so login is not held up.
            if (!Global.Settings.FiscalPrinter)
                return true;

            try
            {
                // The printer is opened with the serial settings, initialized, the cashier is
                // logged in, and then it is disposed. Any exception becomes false, so OnLogin can
                // ask the user whether to go on.
                using (var printer = FiscalPrinterManager.GetPrinter((int)Global.Settings.FiscalPrinterProtocol,
                    Global.Settings.FiscalPrinterCOMName,
                    Global.Settings.FiscalPrinterBaudRate,
                    Global.Settings.FiscalPrinterDataBits,
                    Global.Settings.FiscalPrinterStopBits,
                    Global.Settings.FiscalPrinterParity,
                    Global.Settings.FiscalPrinterHandshake,
                    Global.Settings.FiscalPrinterTechnicalZeroSymbol))
                {
                    printer.Initialize();
                    printer.LoginUser(userLogin, posId, Global.Settings.FiscalPrinterLoginPrint);
                    
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool BarcodeReaderInitialize()
        {
            // Returns true without touching the reader unless barcodes for contracts are on.
            // Otherwise the result of attaching the reader decides.
            if(!Global.Settings.BarCodeForContracts)
                return true;

            var viewer = new ContractViewer();
            return viewer.AttachContractBarcodeReader();
        }
        #endregion
    }
}
