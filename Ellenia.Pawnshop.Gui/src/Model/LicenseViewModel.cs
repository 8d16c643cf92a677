/*
 * Dialog model for viewing and loading the program license. It shows the first eight characters of
 * the current license number, opens ordering pages through the shell and lets the user pick a
 * license file. Loading saves the file's bytes through LicenseManager, checks the license again
 * and stores the result in App.License before calling the optional callback.
 */
using System;
using System.Diagnostics;
using System.IO;
using Ellenia.Core.Gui.Helpers;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.View;
using Microsoft.Win32;


namespace Ellenia.Pawnshop.Gui.Model
{
    public class LicenseViewModel : DialogModel<License>
    {
        /// <summary>
        /// Callback from the caller, invoked only after a license file has been saved and checked
        /// without an exception. It may be null.
        /// </summary>
        private Action _licenseLoaded;

        public LicenseViewModel(Action licenseLoaded) : base(new LicenseView())
        {
            SaveVisible = false;
            CancelText = "Zamknij";

            OrderByWebCommand = new DelegateCommand(OnOrderByWeb);
            OrderByEmailCommand = new DelegateCommand(OnOrderByEmail);
            LoadLicenseCommand = new DelegateCommand(OnLoadLicense);

            _licenseLoaded = licenseLoaded;
            
            Item = new LicenseManager().CheckLicense();
            // Needs a license number of at least eight characters, and only that prefix is shown.
            LicenseNo = Item.LicenseNo.Substring(0, 8);
        }

        private string _licenseNo;
        public string LicenseNo
        {
            get { return _licenseNo; }
            set { SetProperty(ref _licenseNo, value, () => LicenseNo); }
        }

        public DelegateCommand OrderByWebCommand { get; set; }
        public DelegateCommand OrderByEmailCommand { get; set; }
        public DelegateCommand LoadLicenseCommand { get; set; }

        void OnOrderByWeb()
        {
            Process.Start("http://www.vendor.example/zamowienie.html");
        }

        void OnOrderByEmail()
        {
            Process.Start("mailto:orders@vendor.example?subject=Lombard-zamówienie");
        }

        private void OnLoadLicense()
        {
            var dialog = new OpenFileDialog()
            {
                DefaultExt = ".dat",
                Filter = "Pliki licencji|*.dat;*.ellenia"
            };

            if (dialog.ShowDialog() == true)
            {
                // Any exception from reading, saving or checking the file is shown as an error,
                // and the callback is then not invoked.
                try
                {
                    var bytes = File.ReadAllBytes(dialog.FileName);
                    var manager = new LicenseManager();

                    manager.Save(bytes);

                    Item = manager.CheckLicense();
                    App.License = Item;
                    LicenseNo = Item.LicenseNo.Substring(0, 8);

                    MessageBox.ShowMessage("Poprawnie wczytano plik licencji", false);

                    if (_licenseLoaded != null)
                    {
                        _licenseLoaded();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.ShowError("Błąd podczas wczytywania pliku licencji", ex);
                }
            }
        }
    }
}
