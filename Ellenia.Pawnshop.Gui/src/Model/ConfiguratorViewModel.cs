/*
 * Runs the first-run setup wizard. OnInitialize loads the licence state, the company, the opening
 * balance and the admin user from services. OnValidate checks the name, city and password fields
 * on given pages, and OnSaving writes everything back in a fixed order. Company name and city are
 * edited as separate copies that are put back into the Company only on save. The second password
 * is only compared, while the first is written straight into Admin. The help, restore and
 * regulation commands open a file, a dialog or the passed target, and show failures in a message
 * box.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using Ellenia.Core.Gui.Helpers;
using Ellenia.Core.Gui.Model;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Model.Main;
using Ellenia.Core.Gui.Properties;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Security;
using Ellenia.Pawnshop.Gui.View;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Events;
using Company = Ellenia.Core.Services.Model.Config.Company;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class ConfiguratorViewModel : WizardDialogModel
    {

        /// <summary>
        /// Links each command to its private handler below; the regulation command gets its target
        /// as a string parameter from the view.
        /// </summary>
        public ConfiguratorViewModel() : base(new ConfiguratorView(), 4)
        {
            HelpCommand = new DelegateCommand(OnHelp);
            HelpStepByStepCommand = new DelegateCommand(OnHelpStepByStep);
            HelpTemplatesCommand = new DelegateCommand(OnHelpTemplates);
            HelpChangelogCommand = new DelegateCommand(OnHelpChangelog);

            RestoreLicenseCommand = new DelegateCommand(OnRestoreLicense);
            RestoreDatabaseCommand = new DelegateCommand(OnRestoreDatabase);
            RegulationCommand = new DelegateCommand<string>(OnRegulation);
        }

        private IConfigurationService _configurationService;
        /// <summary>
        /// The service is fetched first because the loads below use it. Pawnshop's setter fills
        /// PawnshopName and PawnshopCity, and Admin's setter blanks the password, so the pages
        /// start from those values. base.OnInitialize runs only after all of them are set.
        /// </summary>
        protected override void OnInitialize()
        {
            _configurationService = ServiceLocator.GetService<IConfigurationService>();
            CheckLicense();
            Pawnshop = _configurationService.GetCompany(false);
            Balance = _configurationService.GetStartBalance();
            Admin = ServiceLocator.GetService<IMaintenanceService>().GetAdmin();

            base.OnInitialize();
        }

        /// <summary>
        /// Asks a yes/no question warning that the program won't start without finishing; answering
        /// no returns false and keeps the wizard open, otherwise the base decides.
        /// </summary>
        protected override bool OnCanceling()
        {
            if (!MessageBox.ShowQuestion(
                @"Jeśli nie zakończysz procesu konfiguracji, program nie zostanie uruchomiony." + "\n" + @"Czy na pewno chcesz zamnkąć konfigurator?",
                View)) return false;

            return base.OnCanceling();
        }

        /// <summary>
        /// UpdateCompany returns the company id, which must be placed on Balance before
        /// UpdateStartBalance writes it; saving the balance earlier would store the old IdCompany.
        /// Any exception shows an error and returns false, so base.OnSaving is not reached, and
        /// writes made before the failure are not undone here.
        /// </summary>
        protected override bool OnSaving()
        {
            try
            {
                //firma
                Pawnshop.Type = 1;
                // The name and city edited on the pages are copied into the company object only at
                // this point.
                Pawnshop.Name = PawnshopName;
                Pawnshop.Address.City = PawnshopCity;
                var idPawnshop = _configurationService.UpdateCompany(Pawnshop, 0, null);

                //bilans otwarcia
                Balance.IdCompany = idPawnshop;

                //opcje umow
                if (OptionContract == 1)
                {
                    // When OptionContract is 1, Admin gets every entry of Permissions.All except
                    // the one with Id "0", joined into one value; with any other value Admin keeps
                    // the permissions it was loaded with.
                    Admin.Permissions = CorePermissions.JoinPermissions(Permissions.All.Where(x => x.Id != "0").ToList());
                }

                //admin
                _configurationService.UpdateUser(Admin, true, 0, null);

                //zapisanie bilansu otwarcia magazynu
                _configurationService.UpdateStartBalance(Balance);

                // Reached only after every write above returned without throwing.
                Global.ResetSettings();

                return base.OnSaving();
            }
            catch (Exception e)
            {
                MessageBox.ShowError("Wystąpił błąd podczas zapisu danych, operacja nie może być kontynuowana", e, View);
                return false;
            }
        }

        /// <summary>
        /// The result of Validate is read as "valid", because the error flags negate it. For
        /// example, if Password1 is "abc" and Password2 is "abd", Password1Error is false with no
        /// tip, and Password2Error is true with its tip set. The base result is returned for every
        /// page.
        /// </summary>
        protected override bool OnValidate(int page)
        {
            if (page == 1)
            {
                Validate(() => PawnshopName,
                         x => string.IsNullOrWhiteSpace(x),
                        "Nazwa firmy nie może być pusta!");

                Validate(() => PawnshopCity,
                    x => string.IsNullOrWhiteSpace(x),
                   "Miejscowość firmy nie może być pusta!");
            }

            if (page == 3)
            {
                Password1Error = !Validate(() => Password1,
                         x => string.IsNullOrWhiteSpace(x),
                        "Hasło administratora nie może być puste!");
                Password1ToolTip = Password1Error ? "Hasło administratora nie może być puste!" : null;

                // Compared with Password1, which is Admin.Password, by plain string inequality, so
                // case and spaces must match exactly.
                Password2Error = !Validate(() => Password2,
                              x => x != Password1,
                             "Prawidłowo potwierdź hasło administrator!");
                Password2ToolTip = Password2Error ? "Prawidłowo potwierdź hasło administrator!" : null;
            }

            return base.OnValidate(page);
        }

        #region Strona 1

        private Company _pawnshop;
        /// <summary>
        /// Setting a company also copies its Name and Address.City into the editable fields; value
        /// and its Address must not be null.
        /// </summary>
        public Company Pawnshop
        {
            get { return _pawnshop; }
            set
            {
                SetProperty(ref _pawnshop, value, () => Pawnshop);
                PawnshopName = value.Name;
                PawnshopCity = value.Address.City;
            }
        }

        #endregion

        #region Strona 2

        private string _pawnshopName;
        public string PawnshopName
        {
            get { return _pawnshopName; }
            set { SetProperty(ref _pawnshopName, value, () => PawnshopName); }
        }

        private string _pawnshopCity;
        public string PawnshopCity
        {
            get { return _pawnshopCity; }
            set { SetProperty(ref _pawnshopCity, value, () => PawnshopCity); }
        }

        private int _posId;
        public int PosId
        {
            get { return _posId; }
            set { SetProperty(ref _posId, value, () => PosId); }
        }

        #endregion

        #region  Strona 3

        private bool _isDemo;
        public bool IsDemo
        {
            get { return _isDemo; }
            // Each change asks both restore commands to re-query whether they can run; the cast
            // with ?. skips a command that is null or isn't a DelegateCommand.
            set
            {
                SetProperty(ref _isDemo, value, () => IsDemo);
                (RestoreLicenseCommand as DelegateCommand)?.RaiseCanExecuteCommand();
                (RestoreDatabaseCommand as DelegateCommand)?.RaiseCanExecuteCommand();
            }
        }

        /// <summary>
        /// Only the value 1 changes what OnSaving does.
        /// </summary>
        private int _optionContract;
        public int OptionContract
        {
            get { return _optionContract; }
            set { SetProperty(ref _optionContract, value, () => OptionContract); }
        }

        #endregion

        #region Strona 4

        private Balance _balance;
        public Balance Balance
        {
            get { return _balance; }
            set { SetProperty(ref _balance, value, () => Balance); }
        }

        #endregion

        #region Strona 5

        private User _admin;
        public User Admin
        {
            get { return _admin; }
            // The incoming user's password is cleared before storing, so a new one must be typed;
            // value must not be null.
            set
            {
                value.Password = string.Empty;
                SetProperty(ref _admin, value, () => Admin);
            }
        }

        /// <summary>
        /// Has no backing field: it reads and writes Admin.Password directly, so Admin must be set
        /// before this is used, and the typed value is what UpdateUser saves.
        /// </summary>
        public string Password1
        {
            get { return Admin.Password; }
            set
            {
                Admin.Password = value;
                OnPropertyChanged(() => Password1);
            }
        }

        /// <summary>
        /// Used only for the match check in OnValidate; never copied into Admin.
        /// </summary>
        private string _password2;
        public string Password2
        {
            get { return _password2; }
            set { SetProperty(ref _password2, value, () => Password2); }
        }

        /// <summary>
        /// The tool tips and error flags below are set only by OnValidate for page 3; a tip is null
        /// whenever its error flag is false.
        /// </summary>
        private string _password1ToolTip;

        public string Password1ToolTip
        {
            get { return _password1ToolTip; }
            set { SetProperty(ref _password1ToolTip, value, () => Password1ToolTip); }
        }

        private string _password2ToolTip;

        public string Password2ToolTip
        {
            get { return _password2ToolTip; }
            set { SetProperty(ref _password2ToolTip, value, () => Password2ToolTip); }
        }

        private bool _password1Error;

        public bool Password1Error
        {
            get { return _password1Error; }
            set { SetProperty(ref _password1Error, value, () => Password1Error); }
        }

        private bool _password2Error;

        public bool Password2Error
        {
            get { return _password2Error; }
            set { SetProperty(ref _password2Error, value, () => Password2Error); }
        }

        #endregion

        public ICommand HelpCommand { get; set; }
        /// <summary>
        /// Opens the PDF by its path under the application base directory. Any exception from
        /// Process.Start, such as a missing file, is shown in the error box instead of escaping the
        /// command.
        /// </summary>
        private void OnHelp()
        {
            try
            {
                Process.Start(AppDomain.CurrentDomain.BaseDirectory + "Help\\pomoc.pdf");
            }
            catch (Exception e)
            {
                MessageBox.ShowError(Resources.APP_HELP_ERROR, e);
            }
        }

        public ICommand HelpStepByStepCommand { get; set; }
        /// <summary>
        /// Same pattern as OnHelp, with a different file.
        /// </summary>
        private void OnHelpStepByStep()
        {
            try
            {
                Process.Start(AppDomain.CurrentDomain.BaseDirectory + "Help\\krok po kroku.pdf");
            }
            catch (Exception e)
            {
                MessageBox.ShowError(Resources.APP_HELP_ERROR, e);
            }
        }

        public ICommand HelpChangelogCommand { get; set; }
        private void OnHelpChangelog()
        {
            try
            {
                Process.Start(AppDomain.CurrentDomain.BaseDirectory + "Help\\historia zmian.pdf");
            }
            catch (Exception e)
            {
                MessageBox.ShowError(Resources.APP_HELP_ERROR, e);
            }
        }

        public ICommand HelpTemplatesCommand { get; set; }
        private void OnHelpTemplates()
        {
            try
            {
                Process.Start(AppDomain.CurrentDomain.BaseDirectory + "Help\\szablony.pdf");
            }
            catch (Exception e)
            {
                MessageBox.ShowError(Resources.APP_HELP_ERROR, e);
            }
        }

        public ICommand RestoreDatabaseCommand { get; set; }
        private void OnRestoreDatabase()
        {
            // Opens the database restore dialog, owned by this wizard's view, with Confirmation
            // switched off.
            new DatabaseRestoreViewModel { Confirmation = false }.Show(View);
        }

        public ICommand RestoreLicenseCommand { get; set; }
        private void OnRestoreLicense()
        {
            // The first callback passes the running entry assembly version to VerifyVersion. The
            // second makes the licence the program's (the login panel checks it) and copies its
            // demo flag into IsDemo, which re-checks the restore commands.
            new LicenseViewModel(
                l => new Services.Model.Config.License { UpdatesTo = l.UpdatesTo }.VerifyVersion(System.Reflection.Assembly.GetEntryAssembly().GetName().Version),
                l => { App.License = l; IsDemo = l.IsDemo; }).Show();
        }

        /// <summary>
        /// Any exception while loading the licence or reading its flag falls back to demo mode, so
        /// the wizard still opens.
        /// </summary>
        private void CheckLicense()
        {
            try
            {
                var lic = new LicenseManager().Load();
                IsDemo = lic.IsDemo;
            }
            catch
            {
                IsDemo = true;
            }
        }

        public ICommand RegulationCommand { get; set; }
        /// <summary>
        /// Passes the parameter straight to Process.Start, so the view decides what gets opened;
        /// any exception is shown with a message about opening a web page.
        /// </summary>
        private void OnRegulation(string parameter)
        {
            try
            {
                Process.Start(parameter);
            }
            catch(Exception e)
            {
                Core.Gui.Model.Base.MessageBox.ShowError("Wystąpił błąd podczas otwierania strony internetowej", e);
            }
        }

    }
}
