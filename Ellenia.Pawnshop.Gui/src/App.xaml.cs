using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using System.Windows;
using Ellenia.Core.Gui;
using Ellenia.Core.Gui.Helpers;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.Helpers;
using Ellenia.Pawnshop.Gui.Model;
using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Gui
{
    /// <summary>
    /// The client's start: the service proxies of the server named in settings.config, then the
    /// splash screen's steps (licence, database, updates, settings, backup, starting actions), then
    /// the main window (SplashScreenViewModel opens it).
    /// </summary>
    public partial class App : Application
    {
        /// <summary>The licence read from the licence file (the core's License.Current).</summary>
        public static Core.Services.Model.License License
        {
            get { return Core.Services.Model.License.Current; }
            set { Core.Services.Model.License.Current = value; }
        }

        /// <summary>The update found at the start (the core's Update.Current), or null.</summary>
        public static Core.Services.Model.Update Update
        {
            get { return Core.Services.Model.Update.Current; }
            set { Core.Services.Model.Update.Current = value; }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var version = Assembly.GetEntryAssembly().GetName().Version;
            var settingsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.config");
            // Technical settings and Folders read and write the program's folders in this file.
            ConfigurationFileChanger.SettingsFile = settingsFile;
            ServiceLocator.Start(ServiceProxies.Build(settingsFile));
            var maintenance = ServiceLocator.GetService<IMaintenanceService>();

            new SplashScreenViewModel(Gui.Properties.Resources.APP_SPLASH_START)
                .AddStep(() =>
                {
                    License = new LicenseManager().CheckLicense(null);
                    new Services.Model.Config.License { UpdatesTo = License.UpdatesTo }.VerifyVersion(version);
                }, Gui.Properties.Resources.APP_SPLASH_LICENSE)
                // The database is created or updated under the licence just read; a demo's database
                // older than three months is refused with a LicenceException, which the splash shows.
                .AddStep(() => License.DatabaseCreated = maintenance.CheckDatabase(version, License.IsDemo).Created, Gui.Properties.Resources.APP_SPLASH_DATABASE)
                .AddStep(() => Update = maintenance.StartupCheckUpdates(version, License), Gui.Properties.Resources.APP_SPLASH_UPDATES)
                .AddStep(() =>
                {
                    Global.Reset();
                    _ = Global.Settings;
                }, Gui.Properties.Resources.APP_SPLASH_CONFIGURATION)
                .AddStep(() => maintenance.BackupData(false, Folders.BackupsPath, Folders.DefaultBackupsPath), Gui.Properties.Resources.APP_SPLASH_BACKUP)
                .AddStep(() => maintenance.StartingActions(Global.PawnshopId), Gui.Properties.Resources.APP_SPLASH_RUNNING)
                // The repair starts the server's service, service_name of settings.config, through Pawnshop.Diagnostic beside the program.
                .Start(Gui.Properties.Resources.APP_SPLASH_ENDING, null,
                    ex => Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Pawnshop.Diagnostic.exe"), XElement.Load(settingsFile).Element("service_name").Value.Trim()));
        }
    }
}
