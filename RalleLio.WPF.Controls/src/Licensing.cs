/*
 * Gates control use behind a signed license string. LicenseContent holds the text, and the first
 * check after it changes loads it once into the shared License by reading an embedded public key
 * and verifying the signature. The FrameworkElement overload passes in design mode and within 60
 * seconds of the last full check, and on failure shows a trial message box at most once per six
 * minutes. A type fails when the license is invalid, its product id is not 2, its package id is
 * out of range, or its name appears in that package's excluded-names string. All state is static
 * and shared by every control.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Markup;
using System.Reflection;
using System.IO;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;

namespace RalleLio.WPF.Controls
{
    public static class Licensing
    {
        #region Query licensing

        /// <summary>
        /// Set around the modal MessageBox.Show call so a check re-entered while the dialog is open
        /// cannot open a second one.
        /// </summary>
        private static bool isDemoDialogActive = false;


        #endregion

        #region Licensing

        /// <summary>
        /// MinValue makes the first call always run a full check, since far more than 60 seconds
        /// appear to have passed.
        /// </summary>
        private static DateTime dtLastCheck = DateTime.MinValue;
        /// <summary>
        /// Starting at class-load time means no trial dialog appears until more than six minutes
        /// after the class is first used.
        /// </summary>
        private static DateTime dtLastDlgShow = DateTime.Now;

        /// <summary>
        /// Indexed by the license PackageId; each entry lists control type names that package does
        /// not cover, matched by case-insensitive substring search.
        /// </summary>
        private static string[] packageInfo = new string[]
		{ "",
			"OutlookPane, NavigationPane, TabControl, GroupBox, ColorPicker"
		};

        private static string licenseContent = "";
        private static bool isInitialized = false;
        private static int hitCount = 0;

        public static string LicenseContent
        {
            get { return licenseContent; }
            // Accepts only strings of 1 to 9,999 characters, and anything else, null included,
            // becomes empty; clearing isInitialized makes the next LICheck reload and re-verify.
            set { licenseContent = value != null && value.Length > 0 && value.Length < 10000 ? value : ""; isInitialized = false; }
        }

        public static bool ValidateLicense(Type controlType)
        {
            // Counts every call; once more than 1000 have been made, this returns false without
            // checking.
            hitCount++;
            if (hitCount > 1000) return false;
            bool isInExcludedSet;
            return LICheck(controlType, out isInExcludedSet);
        }

        private static License license = new License();

        public static bool LICheck(FrameworkElement control)
        {
            if (DesignerProperties.GetIsInDesignMode(control))
            {
                return true;
            }
            // Within 60 seconds of the last full check every call passes, so the flag read and
            // dialog logic run at most once a minute.
            TimeSpan tsSinceCheck = DateTime.Now - dtLastCheck;
            if (tsSinceCheck.TotalSeconds < 60.0)
            {
                return true;
            }
            dtLastCheck = DateTime.Now;
            Type controlType = control.GetType();
            bool isInExcludedSet = false;
            if (!LICheck(controlType, out isInExcludedSet))
            {
                TimeSpan tsSinceDlgShow = DateTime.Now - dtLastDlgShow;
                if (!isDemoDialogActive && tsSinceDlgShow.TotalMinutes > 6.0)
                {
                    string controlName = isInExcludedSet ? "Controls" : controlType.Name;
                    isDemoDialogActive = true;
                    DisplayTrialMsg(controlName);
                    dtLastDlgShow = DateTime.Now;
                    isDemoDialogActive = false;
                }
                return false;
            }

            return true;

        }

        /// <summary>
        /// Does the actual validation; isInExcludedSet lets the caller tell a type excluded by the
        /// package apart from a license that failed outright.
        /// </summary>
        static private bool LICheck(Type type, out bool isInExcludedSet)
        {
            isInExcludedSet = false;
            if (!isInitialized)
            {
                //public keys:
                string publicKey = "";
                try
                {
                    string resName = "RalleLio.WPF.Controls.Resources.keys.public.xml";
                    // Any exception while reading the embedded key is swallowed, leaving publicKey
                    // as initialized.
                    Stream stream = stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resName);
                    StreamReader sr = new StreamReader(stream);
                    publicKey = sr.ReadToEnd();
                    sr.Close();
                    stream.Close();
                }
                catch (Exception) { }
                //public keys end
                license.Load(licenseContent, publicKey);
                isInitialized = true;
            }
            if (!license.IsValid || license.ProductId != 2) { return false; }

            if (license.PackageId < 0 || license.PackageId >= packageInfo.Length) { return false; }
            // Example: for package 1, a type named TabControl lowercases to "tabcontrol", which
            // occurs in "...tabcontrol, groupbox...", so it is excluded.
            string excludedTypesNames = packageInfo[license.PackageId].ToLower();
            if (excludedTypesNames.Contains(type.Name.ToLower()))
            {
                isInExcludedSet = true;
                return false;
            }
            return true;
        }

        private static void DisplayTrialMsg(string controlName)
        {
            System.Windows.MessageBox.Show("You are using an Evaluation version of RalleLio Controls for WPF.\n\nThe EULA allows you to use this version of the software only for pre-purchase evaluation purposes.\n\nYou can obtain a license at:\nwww.componentvendor.example", "RalleLio WPF Controls - Trial License", System.Windows.MessageBoxButton.OK);
        }

        #endregion
    }

    internal class License
    {
        public int ProductId { get; private set; }
        public int PackageId { get; private set; }
        public DateTime DateIssued { get; private set; }
        public string Key { get; private set; }
        public bool IsValid
        {
            get
            {
                return ProductId != -1;
            }
        }
        /// <summary>
        /// Expects "signature|mask": mask is base64 and is checked with SHA1 over the UTF-8 bytes
        /// of GenMask(signature); signature holds four 'g'-separated fields, product id, package
        /// id, issue ticks and key. Any failed step or exception leaves ProductId at -1, so IsValid
        /// is false.
        /// </summary>
        public void Load(string content, string publicKey)
        {
            //do some defaults
            this.ProductId = -1;
            this.PackageId = -1;
            this.DateIssued = DateTime.UtcNow;
            this.Key = "";
            try
            {
                string base64Licence = content;
                string[] licenseComponents = base64Licence.Split('|');
                string signature = licenseComponents[0];
                string strMask = licenseComponents[1];
                UTF8Encoding enc = new UTF8Encoding();
                byte[] dataToVerify = enc.GetBytes(GenMask(signature));

                //decode the mask
                byte[] mask = Convert.FromBase64String(strMask);
                SHA1Managed sha = new SHA1Managed();
                //load the public key from xml string
                RsaManaged rsa = new RsaManaged();
                rsa.FromXmlString(publicKey);
                if (!rsa.ValidateSignature(dataToVerify, sha, mask)) { return; }

                string[] arrSignature = signature.Split('g');
                if (arrSignature.Length != 4) { return; }
                //do final conversions
                int productId = -1;
                if (!Int32.TryParse(arrSignature[0], out productId)) { return; }
                int packageId = -1;
                if (!Int32.TryParse(arrSignature[1], out packageId)) { return; }
                long ticks = -1;
                if (!long.TryParse(arrSignature[2], out ticks)) { return; }
                DateTime mDate = DateTime.MinValue;
                // DateTime.MinValue is tick zero, so this equals a date of exactly ticks ticks.
                this.DateIssued = mDate.AddTicks(ticks);
                this.Key = arrSignature[3];
                //everything seems to be ok, so fill out properties
                this.ProductId = productId;
                this.PackageId = packageId;
            }
            catch (Exception) { }

        }

        /// <summary>
        /// Packs the low byte of each character into 64-bit words, eight characters each with the
        /// first in the lowest byte, and XORs the words together; a trailing group of fewer than
        /// eight characters is dropped, so a 9-character signature yields just its first word.
        /// </summary>
        private string GenMask(string signature)
        {
            UInt64 res = 0;
            int eigthBitCounter = 0;
            UInt64 eight = 0;
            for (int i = 0; i < signature.Length; i++)
            {
                UInt64 charCode = (byte)signature[i];
                eight |= charCode << eigthBitCounter * 8;
                if (++eigthBitCounter == 8)
                {
                    res ^= eight;
                    eight = 0;
                    eigthBitCounter = 0;
                }
            }
            return res.ToString();
        }
    }
}
