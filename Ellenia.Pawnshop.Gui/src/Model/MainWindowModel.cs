/*
 * Wires the login panel, the module list and the menu to the session: the constructor publishes
 * the instance as Current, subscribes OnUserLogged to the login panel and LogoutUser to the idle
 * monitor, and builds the menu commands. A login hides the panel, rebuilds and shows the modules,
 * raises the user and point names, reads the cash balance and starts the idle watch. A logout
 * reverses the visibility and stops the watch. A point change sets the new point on Global and the
 * principal, then runs the same login steps again.
 */
using System;
using System.Windows;
using Ellenia.Core.Gui.Barcode;
using Ellenia.Core.Gui.Helpers;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Security;
using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Gui.Model
{
    /// <summary>
    /// The main window's model: the login panel, then (once a user is logged) the module list, the
    /// status line and the menu of the program's dialogs. A user idle for the AutoLoggoutTime
    /// setting (minutes) is logged out.
    /// </summary>
    public class MainWindowModel : ViewModel, IMainWindowModel
    {
        private readonly IEventsService _eventsService;
        private string _statusInfo;
        private decimal _balance;

        public MainWindowModel()
        {
            // Set first, so that other models reach this instance through the static Current;
            // ExpansesViewModel calls Current.RefreshBalance after a deletion.
            Current = this;
            _eventsService = ServiceLocator.GetService<IEventsService>();

            Startup = new StartupViewModel();
            Startup.UserLogged += OnUserLogged;
            Modules = new ModulesViewModel();
            // The idle event's sender and arguments are ignored; any idle notice logs the user
            // out.
            IdleMonitor.Instance.Idle += (s, e) => LogoutUser();

            AboutCommand = new DelegateCommand(() => new Core.Gui.Model.AboutViewModel().Show());
            ChangePasswordCommand = new DelegateCommand(() => new Core.Gui.Model.Main.ChangePwdViewModel().Show(PrincipalHelper.Identity.Name));
            // Before login the principal is null, so the command is disabled; OnUserLogged raises
            // CanExecute again once the principal is set.
            ChangePointCommand = new DelegateCommand(OnChangePoint, () => PrincipalHelper.Principal != null && PrincipalHelper.Principal.IsInRole(CorePermissions.USER_CHANGE_POINTS));
            // The same command object as the login panel's, so both places open the same licence
            // dialog.
            LicenceCommand = Startup.LicenceCommand;
            UpdatesCommand = new DelegateCommand(() => new UpdatesViewModel().Show());
            TechnicalSettingsCommand = new DelegateCommand(() => new Core.Gui.Model.TechnicalSettingsViewModel().Show());
            DatabaseBackupCommand = new DelegateCommand(() => new Core.Gui.Model.DatabaseBackupViewModel().Show());
            DatabaseRestoreCommand = new DelegateCommand(() => new Core.Gui.Model.Main.DatabaseRestoreViewModel().Show(Application.Current.MainWindow));
            DatabaseArchiveCommand = new DelegateCommand(() => new Core.Gui.Model.Main.DatabaseArchiveViewModel().Show());
            DatabaseCreateCommand = new DelegateCommand(() => new Core.Gui.Model.Main.DatabaseCreateViewModel().Show());
            DatabaseRebuildIndexesCommand = new DelegateCommand(() => new Core.Gui.Model.Main.DatabaseRebuildIndexesViewModel().Show());
            BarcodeReaderCommand = new DelegateCommand(() =>
            {
                new Core.Gui.Model.Main.BarcodeReaderViewModel(Global.IdCompany, CoreSettings.CoreIdentifiers.BarCodeCOM).Show();
                // Global is reset only after the dialog closes, and the reader is reconnected
                // after that reset.
                Global.Reset();
                SettingsViewModel.ReconnectBarcodeReader();
            });
            FiscalPrinterCommand = new DelegateCommand(() =>
            {
                new Core.Gui.Model.Main.FiscalPrinterViewModel(Global.IdCompany).Show();
                Global.Reset();
            });
            // Help: the help pages beside the program (Help/index.html) and the notice of the new
            // consumer-credit rules, which also opens after login while setting 500 is on.
            HelpCommand = new DelegateCommand(() => new HtmlBrowserModel().Show(new Uri(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", "index.html"))));
            NewRegulationsCommand = new DelegateCommand(() => new Main.NewLegalRegulationViewModel().Show());
            // Calculators: RRSO of a loan, and the system calculator.
            RrsoCalculatorCommand = new DelegateCommand(() => new RrsoCalculatorViewModel().Show());
            WindowsCalculatorCommand = new DelegateCommand(() => System.Diagnostics.Process.Start("calc.exe"));
            LogoutCommand = new DelegateCommand(LogoutUser);
            CloseCommand = new DelegateCommand(() => Application.Current.MainWindow.Close());
        }

        /// <summary>
        /// Holds the instance built last; it stays null until a MainWindowModel is constructed.
        /// </summary>
        public static IMainWindowModel Current { get; private set; }

        public StartupViewModel Startup { get; private set; }

        public ModulesViewModel Modules { get; private set; }

        IModulesViewModel IMainWindowModel.Modules => Modules;

        public string StatusInfo
        {
            get { return _statusInfo; }
            set { SetProperty(ref _statusInfo, value, () => StatusInfo); }
        }

        /// <summary>The cash state of the current point.</summary>
        public decimal Balance
        {
            get { return _balance; }
            set { SetProperty(ref _balance, value, () => Balance); }
        }

        /// <summary>
        /// Null while no identity is set, for example on the login panel.
        /// </summary>
        public string UserName => PrincipalHelper.Identity?.FullName;

        /// <summary>
        /// The point's symbol when it has one, otherwise its name.
        /// </summary>
        public string PointName => Global.Pawnshop.Symbol ?? Global.Pawnshop.Name;

        public DelegateCommand AboutCommand { get; private set; }
        public DelegateCommand ChangePasswordCommand { get; private set; }
        public DelegateCommand ChangePointCommand { get; private set; }
        public System.Windows.Input.ICommand LicenceCommand { get; private set; }
        public DelegateCommand UpdatesCommand { get; private set; }
        public DelegateCommand TechnicalSettingsCommand { get; private set; }
        public DelegateCommand DatabaseBackupCommand { get; private set; }
        public DelegateCommand DatabaseRestoreCommand { get; private set; }
        public DelegateCommand DatabaseArchiveCommand { get; private set; }
        public DelegateCommand DatabaseCreateCommand { get; private set; }
        public DelegateCommand DatabaseRebuildIndexesCommand { get; private set; }
        public DelegateCommand BarcodeReaderCommand { get; private set; }
        public DelegateCommand FiscalPrinterCommand { get; private set; }
        public DelegateCommand HelpCommand { get; private set; }
        public DelegateCommand NewRegulationsCommand { get; private set; }
        public DelegateCommand RrsoCalculatorCommand { get; private set; }
        public DelegateCommand WindowsCalculatorCommand { get; private set; }
        public DelegateCommand LogoutCommand { get; private set; }
        public DelegateCommand CloseCommand { get; private set; }

        public void RefreshBalance()
        {
            // Read for the current point on each login, each point change and on request from
            // other modules, for example after an expense is deleted.
            Balance = _eventsService.GetLastBalance(Global.IdCompany);
        }

        /// <summary>Back to the login panel: the barcode reader is released and the idle watch stops.</summary>
        public void LogoutUser()
        {
            // The watch is stopped here and started again only by OnUserLogged.
            IdleMonitor.Instance.Stop();
            BarcodeReader.Release();
            Modules.IsVisible = false;
            Startup.IsVisible = true;
        }

        /// <summary>
        /// The modules are built after StartupViewModel has set the principal, because each option
        /// is filtered by the user's permissions.
        /// </summary>
        private void OnUserLogged(object sender, EventArgs e)
        {
            Startup.IsVisible = false;
            // Modules are rebuilt on every login and point change, so a different user or point
            // gets its own option list.
            Modules.SetStandardMode();
            Modules.IsVisible = true;
            OnPropertyChanged(() => UserName);
            OnPropertyChanged(() => PointName);
            // Re-evaluates the permission check now that the principal exists.
            ChangePointCommand.RaiseCanExecuteCommand();
            RefreshBalance();
            // Started last, so the idle time counts only once the modules are shown.
            IdleMonitor.Instance.Start(Global.Settings.AutoLoggoutTime);
            if (Global.Settings.NewLegalRegulations)
                NewRegulationsCommand.Execute(null);
        }

        private void OnChangePoint()
        {
            var model = new Core.Gui.Model.Main.ChangePointViewModel();
            // A cancelled dialog leaves the point, the principal and the idle watch as they were.
            if (!model.Show())
                return;

            Global.SetPoint(model.Company.Id);
            // Global.Pawnshop is read after Global.SetPoint, so the principal gets the newly
            // chosen point.
            PrincipalHelper.Principal.SetPoint(Global.Pawnshop);
            // Stopped so that the following OnUserLogged starts the watch afresh rather than
            // calling Start while it is already running.
            IdleMonitor.Instance.Stop();
            // Replays the login steps for the new point: modules, names, command state, balance
            // and the idle watch.
            OnUserLogged(this, EventArgs.Empty);
        }
    }
}
