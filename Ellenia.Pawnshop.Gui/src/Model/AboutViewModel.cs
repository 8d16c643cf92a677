/*
 * Dialog model that shows the running program's version and the database version, with commands
 * that open the vendor's mail and web pages through the shell. Both versions are filled in
 * OnInitialize, not in the constructor, and the database version comes from the maintenance
 * service.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.View;
using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class AboutViewModel : DialogModel
    {
        public AboutViewModel() : base(new AboutView())
        {
            SendMailCommand = new DelegateCommand(OnSendMail);
            OpenWwwCommand = new DelegateCommand(OnOpenWww);
        }

        protected override void OnInitialize()
        {
            var maintenanceService = ServiceLocator.GetService<IMaintenanceService>();

            // Reads the version of the entry assembly, not of this library, written with all four
            // parts, for example 2.1.0.7.
            AppVersion = Assembly.GetEntryAssembly().GetName().Version.ToString(4);
            DbVersion = maintenanceService.GetDatabaseVersion();

            base.OnInitialize();
        }

        public DelegateCommand SendMailCommand { get; set; }
        public DelegateCommand OpenWwwCommand { get; set; }

        void OnSendMail()
        {
            // Process.Start hands the mailto link to whatever program the system has registered
            // for it.
            Process.Start("mailto:office@vendor.example");
        }

        void OnOpenWww()
        {
            Process.Start("http://www.vendor.example");
        }

        private string _appVersion;
        public string AppVersion
        {
            get { return _appVersion; }
            set { SetProperty(ref _appVersion, value, () => AppVersion); }
        }

        private string _dbVersion;
        public string DbVersion
        {
            get { return _dbVersion; }
            set { SetProperty(ref _dbVersion, value, () => DbVersion); }
        }
    }
}
