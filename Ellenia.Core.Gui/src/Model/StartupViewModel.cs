/*
 * Backs the login screen. It checks the user symbol and password through ICoreMaintenanceService,
 * picks the company to work in and enforces password expiry. It then logs the cashier into an
 * optional fiscal printer, starts the barcode reader and raises UserLogged. Becoming visible
 * reloads the per-user company lists and the remembered user names, and setting User decides
 * whether a company picker is shown. CheckLicence turns the current License into banner text, a
 * flashing state, login availability and the update button.
 */
namespace Ellenia.Core.Gui.Model
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Ellenia.Core.Gui.FiscalPrinter;
    using Ellenia.Core.Gui.Model.Base;
    using Ellenia.Core.Gui.Model.Main;
    using Ellenia.Core.Gui.Properties;
    using Ellenia.Core.Services.Model;
    using Ellenia.Core.Services.Model.Config;
    using Ellenia.Core.Services.Model.Criteria;
    using License = Ellenia.Core.Services.Model.License;
    using MessageBox = Ellenia.Core.Gui.Model.Base.MessageBox;

    public class StartupViewModel : ViewModel
    {
        private readonly ICoreMaintenanceService _maintenanceService;
        /// <summary>
        /// Loads settings for a company id. It is called with the current identity's company at
        /// startup and with the chosen company during login.
        /// </summary>
        private readonly Func<int, CoreSettings> GetSettings;
        /// <summary>
        /// Starts the barcode reader. A false result makes login ask whether to continue.
        /// </summary>
        private readonly Func<bool> InitializeBarcodeReader;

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
        private bool _showPoints;
        private bool _passwordFocused;

        #region Events

        public event EventHandler<UserLoggedArgs> UserLogged;

        #endregion Events

        #region Constructors

        /// <summary>
        /// GetSettings must be assigned before IsVisible = true, because that setter runs
        /// SetPointsData and SetLastUsers. Version is the first three parts of the entry assembly
        /// version, such as 2.4.1. ChangelogVisible is true when that string differs from
        /// LastViewedChangelog.
        /// </summary>
        public StartupViewModel(Func<int, CoreSettings> getSettings, Func<bool> initializeBarcodeReader)
        {
            this.GetSettings = getSettings;
            this.InitializeBarcodeReader = initializeBarcodeReader;
            this._maintenanceService = ServiceLocator.GetService<ICoreMaintenanceService>();

            this.LoginCommand = new DelegateCommand(this.OnLogin);
            this.UpdateCommand = new DelegateCommand(this.OnUpdate);
            this.LicenceCommand = new DelegateCommand(this.OnLicence);
            this.HelpChangelogCommand = new DelegateCommand(this.OnHelpChangelog);

            this.IsVisible = true;
            Assembly assembly = Assembly.GetEntryAssembly();
            this.Version = assembly.GetName().Version.ToString(3);
            this.Welcome = "Zaloguj się do programu";

            this.LoginEnabled = true;
            var settings = this.GetSettings((int)PrincipalHelper.Identity.Company.Id);
            this.ChangelogVisible = settings.LastViewedChangelog != this.Version;

            // Evaluates the licence already held in License.Current, which can disable login
            // before anything is typed.
            this.CheckLicence(License.Current);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Any assignment of true, even a repeated one, reloads both lists. SetPointsData runs
        /// first because SetLastUsers may assign User, whose setter reads UserPoints.
        /// </summary>
        public bool IsVisible
        {
            get { return this._isVisible; }
            set
            {
                this.SetProperty(ref this._isVisible, value, () => this.IsVisible);
                if (value)
                {
                    this.SetPointsData();
                    this.SetLastUsers();
                }
            }
        }

        public string Version
        {
            get { return this._version; }
            set { this.SetProperty(ref this._version, value, () => this.Version); }
        }

        /// <summary>
        /// ShowPoints becomes true only when UserPoints lists more than one company for this user.
        /// A user allowed companies 1 and 3 gets the picker; a user with one company does not.
        /// </summary>
        public string User
        {
            get { return this._user; }
            set
            {
                this.SetProperty(ref this._user, value, () => this.User);
                IList<Company> companies;
                ShowPoints = UserPoints.TryGetValue(value, out companies) && companies != null && companies.Count > 1;
            }
        }

        public string UserToolTip
        {
            get { return this._userToolTip; }
            set { this.SetProperty(ref this._userToolTip, value, () => this.UserToolTip); }
        }

        public bool UserError
        {
            get { return this._userError; }
            set { this.SetProperty(ref this._userError, value, () => this.UserError); }
        }

        public string Password
        {
            get { return this._password; }
            set { this.SetProperty(ref this._password, value, () => this.Password); }
        }

        public string PasswordToolTip
        {
            get { return this._passwordToolTip; }
            set { this.SetProperty(ref this._passwordToolTip, value, () => this.PasswordToolTip); }
        }

        public bool PasswordError
        {
            get { return this._passwordError; }
            set { this.SetProperty(ref this._passwordError, value, () => this.PasswordError); }
        }

        public bool LoginEnabled
        {
            get { return this._loginEnabled; }
            set { this.SetProperty(ref this._loginEnabled, value, () => this.LoginEnabled); }
        }

        public bool UpdateVisible
        {
            get { return this._updateVisible; }
            set { this.SetProperty(ref this._updateVisible, value, () => this.UpdateVisible); }
        }

        public string UpdateInfo
        {
            get { return this._updateInfo; }
            set { this.SetProperty(ref this._updateInfo, value, () => this.UpdateInfo); }
        }

        public bool LicenceVisible
        {
            get { return this._licenceVisible; }
            set { this.SetProperty(ref this._licenceVisible, value, () => this.LicenceVisible); }
        }

        public string LicenceInfo
        {
            get { return this._licenceInfo; }
            set { this.SetProperty(ref this._licenceInfo, value, () => this.LicenceInfo); }
        }

        public string LicenceInfo2
        {
            get { return this._licenceInfo2; }
            set { this.SetProperty(ref this._licenceInfo2, value, () => this.LicenceInfo2); }
        }

        public string LicenceCmd
        {
            get { return this._licenceCmd; }
            set { this.SetProperty(ref this._licenceCmd, value, () => this.LicenceCmd); }
        }

        public bool ChangelogVisible
        {
            get { return this._changelogVisible; }
            set { this.SetProperty(ref this._changelogVisible, value, () => this.ChangelogVisible); }
        }

        public bool LicenseFlashing
        {
            get { return this._licenseFlashing; }
            set { this.SetProperty(ref this._licenseFlashing, value, () => this.LicenseFlashing); }
        }

        public string Welcome
        {
            get { return this._welcome; }
            set { this.SetProperty(ref this._welcome, value, () => this.Welcome); }
        }

        /// <summary>
        /// Also raises a change for Points, since that list depends on User and is recomputed on
        /// every read.
        /// </summary>
        public bool ShowPoints
        {
            get { return this._showPoints; }
            set
            {
                this.SetProperty(ref this._showPoints, value, () => this.ShowPoints);
                this.OnPropertyChanged(() => Points);
            }
        }

        /// <summary>
        /// Maps user symbols to the companies they may use. SetPointsData fills it.
        /// </summary>
        IDictionary<string, IList<Company>> UserPoints { get; set; }
        /// <summary>
        /// Count of all companies. Login copies it onto a company picked from the list.
        /// </summary>
        int TotalCount { get; set; }
        /// <summary>
        /// Returns null when the current User has no entry in UserPoints.
        /// </summary>
        public IList<Company> Points
        {
            get
            {
                return !UserPoints.ContainsKey(User)
                    ? null
                    : UserPoints[User];
            }
        }
        /// <summary>
        /// Context-menu items of the user field, rebuilt by SetLastUsers. This is a plain auto
        /// property, so changes are announced by an explicit OnPropertyChanged.
        /// </summary>
        public IList<Control> LoginMenuItems { get; set; }

        /// <summary>
        /// Set to true and then straight back to false, so each assignment pair sends a focus
        /// request to the view while the value rests at false.
        /// </summary>
        public bool PasswordFocused
        {
            get { return this._passwordFocused; }
            set { this.SetProperty(ref this._passwordFocused, value, () => this.PasswordFocused); }
        }
        #endregion Properties

        #region Commands

        public DelegateCommand LoginCommand { get; set; }

        /// <summary>
        /// The error flags are cleared first so an earlier error does not linger. Each failure path
        /// sets an error flag with a tooltip and returns without raising UserLogged.
        /// </summary>
        private void OnLogin()
        {
            this.UserError = false;
            this.UserToolTip = null;
            this.PasswordError = false;
            this.PasswordToolTip = null;

            if (string.IsNullOrWhiteSpace(this.User))
            {
                this.UserError = true;
                this.UserToolTip = Resources.APP_LOGIN_EMPTY_SYMBOL;
                return;
            }

            if (string.IsNullOrWhiteSpace(this.Password))
            {
                this.PasswordError = true;
                this.PasswordToolTip = Resources.APP_LOGIN_EMPTY_PWD;
                return;
            }

            // Authentication uses the company of the current identity, whichever company is chosen
            // afterwards.
            Company company = PrincipalHelper.Identity.Company;
            SecurityContext securityContext = _maintenanceService.Authenticate(this.User, this.Password,company.Id);
            if (!securityContext.IsAuthenticated)
            {
                this.PasswordError = true;
                this.PasswordToolTip = Resources.APP_LOGIN_INVALID_SYMBOL_OR_PWD;
                return;
            }

            // With permission "9000" and a Company passed as the command parameter, that company
            // is used and receives TotalCount.
            if (securityContext.Permissions.Contains("9000") && LoginCommand.Parameter as Company != null)
            {
                company = LoginCommand.Parameter as Company;
                company.TotalCount = TotalCount;
            }
            else
            {
                // Otherwise the licence id is the default point. If the user has a point list that
                // lacks it, the first listed point is used, or 0 when the list is empty. An id
                // different from the current company triggers a GetCompany lookup.
                int point = License.Current.Id;
                if (securityContext.Points != null && !securityContext.Points.Any(x => x == point)) point = securityContext.Points.FirstOrDefault();
                if(point != company.Id) company = _maintenanceService.GetCompany(point);
            }

            // The chosen company's settings drive every remaining step.
            CoreSettings settings = this.GetSettings((int)company.Id);
            if (securityContext.PasswordChanged.HasValue && settings.ForcePasswordChange != ForcePasswordChange.None)
            {
                // ForcePasswordChange is used as a number of months. With value 3, a password last
                // changed more than 3 months before today opens a forced ChangePwdViewModel. A
                // false result from that dialog ends the login.
                if (securityContext.PasswordChanged.Value.AddMonths((int)settings.ForcePasswordChange) < DateTime.Today && !new ChangePwdViewModel(true).Show(securityContext.Symbol, this.Password))
                {
                    return;
                }
            }

            // If the fiscal printer login fails, the user is asked a question. A yes continues
            // without the printer; a no stops with a tooltip. The barcode reader step that follows
            // works the same way.
            if (!FiscalPrinterCashierLogin(settings, securityContext.Symbol, company.Id.ToString()) && !MessageBox.ShowQuestion(Resources.APP_FISCAL_PRINTER_CONNECT_ERROR))
            {
                this.PasswordError = true;
                this.PasswordToolTip = Resources.APP_FISCAL_PRINTER_CONNECT_ERROR_TOOLTIP;
                return;
            }

            if (!this.InitializeBarcodeReader() && !MessageBox.ShowQuestion(Resources.APP_BARCODE_READER_CONNECT_ERROR))
            {
                this.PasswordError = true;
                this.PasswordToolTip = Resources.APP_BARCODE_READER_CONNECT_ERROR_TOOLTIP;
                return;
            }

            // User is cleared only when the chosen company's settings do not remember the last
            // user. The password is always cleared before the event is raised.
            if (!settings.RememberLastLoggedUser)
            {
                User = string.Empty;
            }

            this.Password = string.Empty;
            this.UserError = false;
            this.UserToolTip = null;
            this.PasswordError = false;
            this.PasswordToolTip = null;

            // Subscribers receive the chosen company, which may differ from
            // PrincipalHelper.Identity.Company.
            if (this.UserLogged != null)
            {
                this.UserLogged(this, new UserLoggedArgs(company, securityContext));
            }
        }

        public ICommand UpdateCommand { get; set; }

        /// <summary>
        /// Does nothing when Update.Current is null. Otherwise it writes the downloaded installer
        /// bytes to the temp folder under the update's file name, replacing any existing file. It
        /// starts the installer with /SILENT and the instance folder, then shuts the application
        /// down without waiting.
        /// </summary>
        private void OnUpdate()
        {
            if (Update.Current != null)
            {
                string tempFileName = string.Format("{0}\\{1}", Path.GetTempPath(), Update.Current.FileName);
                using (FileStream stream = new FileStream(tempFileName, FileMode.Create, FileAccess.ReadWrite))
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    byte[] data = _maintenanceService.GetUpdate(Update.Current);
                    writer.Write(data);
                }

                Process.Start(new ProcessStartInfo
                {
                    FileName = tempFileName,
                    Arguments = "/SILENT /INSTANCE=" + Folders.Instance
                });
                Application.Current.Shutdown();
            }
        }

        public ICommand LicenceCommand { get; set; }

        private void OnLicence()
        {
            // CheckLicence is passed to the licence dialog as a callback that takes a License. The
            // first constructor argument is null.
            LicenseViewModel model = new LicenseViewModel(null, this.CheckLicence);
            model.Show();
        }

        public ICommand HelpChangelogCommand { get; set; }

        /// <summary>
        /// The changelog is marked as read on the service, and the hint hidden, only after the PDF
        /// has been started. Any exception leaves ChangelogVisible as it was and shows an error.
        /// </summary>
        private void OnHelpChangelog()
        {
            try
            {
                Process.Start(AppDomain.CurrentDomain.BaseDirectory + "Help\\historia zmian.pdf");
                _maintenanceService.ChangeLogRead(License.Current.Id, this.Version);
                this.ChangelogVisible = false;
            }
            catch (Exception ex)
            {
                MessageBox.ShowError("Wystąpił błąd podczas otwierania dokumentacji programu", ex);
            }
        }
        #endregion Commands

        #region Methods

        /// <summary>
        /// Starts from login enabled and the banner hidden, stores the licence as License.Current
        /// and works from LeftDays for today. A demo licence always shows the banner. At 0 days or
        /// fewer it disables login and shows license.Address or a default text; at 1 to 7 days it
        /// flashes with the count; above that it shows a plain demo note. A full licence shows its
        /// name and adds the updates banner only at 7 days or fewer: 3 days gives the ending text,
        /// -1 the ended text.
        /// </summary>
        public void CheckLicence(License license)
        {
            this.LoginEnabled = true;
            this.LicenceVisible = false;
            License.Current = license;
            int leftDaysCount = license.LeftDays(DateTime.Today);
            if (license.IsDemo)
            {
                this.LicenceVisible = true;
                if (leftDaysCount <= 0)
                {
                    string demoEnd = license.Address ?? Resources.APP_DEMO_ENDED;
                    this.LicenceInfo = this.LicenceInfo2 = demoEnd;
                    this.LicenseFlashing = true;
                    this.LoginEnabled = false;
                }
                else if (leftDaysCount <= 7)
                {
                    this.LicenseFlashing = true;
                    this.LicenceInfo = this.LicenceInfo2 = string.Format(Resources.APP_DEMO_ENDING, leftDaysCount);
                }
                else
                {
                    this.LicenceInfo = this.LicenceInfo2 = Resources.APP_DEMO;
                }

                this.LicenceCmd = Resources.APP_ORDER_PROGRAM;
            }
            else
            {
                this.LicenceInfo = license.Name;
                if (leftDaysCount <= 7)
                {
                    this.LicenseFlashing = true;
                    this.LicenceVisible = true;
                    this.LicenceCmd = Resources.APP_ORDER_UPDATES;
                    if (leftDaysCount <= 0)
                    {
                        this.LicenceInfo2 = Resources.APP_UPDATES_ENDED;
                    }
                    else
                    {
                        this.LicenceInfo2 = string.Format(Resources.APP_UPDATES_ENDING, leftDaysCount);
                    }
                }
            }

            // The update button appears only when an update exists and the licence still has days
            // left. This method does not hide it again.
            if (Update.Current != null && leftDaysCount > 0)
            {
                this.UpdateVisible = true;
                this.UpdateInfo = string.Format(Resources.APP_VERSION, Update.Current.Version.ToString(3));
            }
        }

        /// <summary>
        /// Returns true straight away when the fiscal printer is disabled in settings. Otherwise it
        /// gets a printer from FiscalPrinterManager, initializes it, logs the user in with the
        /// point id and the login-print flag, and disposes it. Any exception is caught and reported
        /// as false.
        /// </summary>
        private bool FiscalPrinterCashierLogin(CoreSettings settings, string userLogin, string posId)
        {
            if (!settings.FiscalPrinter)
            {
                return true;
            }

            try
            {
                using (IFiscalPrinter printer = FiscalPrinterManager.GetPrinter(settings))
                {
                    printer.Initialize();
                    printer.LoginUser(userLogin, posId, settings.FiscalPrinterLoginPrint);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds UserPoints from the full company list. Each user's value is a string of ids
        /// between semicolons, so ";1;3;" keeps companies 1 and 3. A null value grants every
        /// company. TotalCount is the size of the full list.
        /// </summary>
        void SetPointsData()
        {
            var configurationService = ServiceLocator.GetService<ICoreConfigurationService>();
            var points = configurationService.GetCompanies(null);
            TotalCount = points.Count();
            UserPoints = configurationService
                .GetUserWithPoints()
                .ToDictionary(
                        k => k.Key,
                        v =>
                        {
                            if (v.Value != null)
                            {
                                IList<Company> pointsForUser = points
                                    .Where(x => v.Value.Contains(string.Format(";{0};", x.Id)))
                                    .ToList();
                                return pointsForUser;
                            }
                            return points;
                        });
        }

        /// <summary>
        /// Reads the semicolon-separated LastLoggedUser list only when RememberLastLoggedUser is
        /// set, and User becomes the first name. A menu of names plus a separator is built only for
        /// two or more names, so "a;b" gives two items while "a" gives none. Cut, Copy and Paste
        /// are always appended.
        /// </summary>
        void SetLastUsers()
        {
            LoginMenuItems = new List<Control>();
            var settings = GetSettings((int)PrincipalHelper.Identity.Company.Id);
            var lastLoggedUserSetting = settings.RememberLastLoggedUser ? settings.LastLoggedUser : null;

            if (lastLoggedUserSetting != null)
            {
                var lastLoggedUsers = lastLoggedUserSetting.Split(';');
                if (lastLoggedUsers.Length > 1)
                {
                    // Choosing a name sets User and asks the view to focus the password field.
                    LoginMenuItems = lastLoggedUsers
                        .Select(u => new MenuItem { Header = u, Command = new DelegateCommand(() => { User = u; PasswordFocused = true; PasswordFocused = false; }) })
                        .OfType<Control>()
                        .ToList();
                    LoginMenuItems.Add(new Separator());
                }

                User = lastLoggedUsers.FirstOrDefault();
            }
            LoginMenuItems = LoginMenuItems.Concat(new[] {
                new MenuItem { Command = ApplicationCommands.Cut },
                new MenuItem { Command = ApplicationCommands.Copy },
                new MenuItem { Command = ApplicationCommands.Paste } 
            }).ToList();

            OnPropertyChanged(() => LoginMenuItems);
        }
        #endregion Methods
    }

    /// <summary>
    /// Event data for UserLogged. Only this assembly can create it, and subscribers can only read
    /// both values.
    /// </summary>
    public class UserLoggedArgs : EventArgs
    {
        internal UserLoggedArgs(Company company, SecurityContext securityContext)
        {
            this.Company = company;
            this.SecurityContext = securityContext;
        }

        public Company Company { get; private set; }

        public SecurityContext SecurityContext { get; private set; }
    }
}
