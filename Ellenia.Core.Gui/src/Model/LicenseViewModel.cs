/*
 * License dialog that shows the first eight characters of the installed license number. Its
 * commands open an order web page, start an order email, or load a new license file. Loading reads
 * the chosen file's bytes and passes the decrypted license to the loading callback before anything
 * is saved. It then saves the bytes, checks the license again, refreshes the number and passes the
 * new license to the loaded callback. Both callbacks come from the creator and may be null.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Ellenia.Core.Gui.Helpers;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View;
using Ellenia.Core.Services.Model;
using Microsoft.Win32;

namespace Ellenia.Core.Gui.Model
{
    public class LicenseViewModel : DialogModel<Services.Model.License>
    {
        #region Fields

        /// <summary>
        /// Runs with the decrypted license before it is saved. An exception thrown here stops the
        /// load, is caught in OnLoadLicense and is shown to the user.
        /// </summary>
        private readonly Action<Services.Model.License> _licenseLoading;
        /// <summary>
        /// Runs only after the save and the new check succeed, and receives the license that is
        /// then in Item.
        /// </summary>
        private readonly Action<Services.Model.License> _licenseLoaded;
        private string _licenseNo;

        #endregion

        #region Constructors

        public LicenseViewModel(Action<Services.Model.License> licenseLoading, Action<Services.Model.License> licenseLoaded)
            : base(new LicenseView())
        {
            // The dialog only displays information, so its single button just closes it.
            SaveVisible = false;
            CancelText = "Zamknij";

            OrderByWebCommand = new DelegateCommand(OnOrderByWeb);
            OrderByEmailCommand = new DelegateCommand(OnOrderByEmail);
            LoadLicenseCommand = new DelegateCommand(OnLoadLicense);

            _licenseLoading = licenseLoading;
            _licenseLoaded = licenseLoaded;

            // CheckLicense(null) reads the stored license. Substring(0, 8) needs LicenseNo to have
            // at least eight characters; a shorter number throws ArgumentOutOfRangeException out
            // of the constructor.
            this.Item = new LicenseManager().CheckLicense(null);
            this.LicenseNo = this.Item.LicenseNo.Substring(0, 8);
        }
        #endregion

        #region Properties

        public string LicenseNo
        {
            get { return _licenseNo; }
            set { this.SetProperty(ref _licenseNo, value, () => this.LicenseNo); }
        }


        public DelegateCommand OrderByWebCommand { get; set; }
        public DelegateCommand OrderByEmailCommand { get; set; }
        public DelegateCommand LoadLicenseCommand { get; set; }

        #endregion

        #region Handlers

        private void OnOrderByWeb()
        {
            var fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
            // Takes the page name from ProductName with ".net" removed and lower-cased. Replace is
            // case-sensitive, so ".NET" would stay in the name.
            var what = fileVersionInfo.ProductName.Replace(".net", "").ToLower();
            // Comments in the entry executable's version resource serves as the base address. For
            // example, base B and product "Foo.net" give B + "/zamow-foo.html".
            Process.Start(fileVersionInfo.Comments + "/zamow-" + what + ".html");
        }

        private void OnOrderByEmail()
        {
            var fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);

            // Opens the default mail client with a subject built from the product name.
            Process.Start("mailto:office@vendor.example?subject=" + fileVersionInfo.ProductName + "-zamówienie");
        }

        private void OnLoadLicense()
        {
            var dialog = new OpenFileDialog { DefaultExt = ".dat", Filter = "Pliki licencji|*.dat;*.ellenia" };


            // Both a null result and a false result (cancel) skip loading.
            if (dialog.ShowDialog().GetValueOrDefault())
            {
                try
                {
                    var licenseManager = new LicenseManager();

                    var buffer = File.ReadAllBytes(dialog.FileName);

                    // Decrypting first lets the callback see the license before it is stored. If
                    // Decrypt or the callback throws, Save is never reached.
                    _licenseLoading?.Invoke(licenseManager.Decrypt(buffer));

                    // Saves the raw file bytes, not the decrypted object.
                    licenseManager.Save(buffer);

                    // Checks again after saving, so Item and LicenseNo reflect the file that was
                    // just stored.
                    this.Item = licenseManager.CheckLicense(null);
                    this.LicenseNo = this.Item.LicenseNo.Substring(0, 8);

                    MessageBox.ShowMessage("Poprawnie wczytano plik licencji", false);

                    _licenseLoaded?.Invoke(this.Item);
                }
                catch (LicenceException ex)
                {
                    // A LicenceException is shown as a message with its details. Any other
                    // exception is shown as an error dialog.
                    MessageBox.ShowMessage(ex.Message, ex.Details, true);
                }
                catch (Exception ex)
                {
                    MessageBox.ShowError("Błąd podczas wczytywania pliku licencji", ex);
                }
            }
        }
        #endregion
    }
}
