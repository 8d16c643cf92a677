/*
 * Reads and writes a license object kept as DES-encrypted XML in a data file under the user data
 * folder. Load decrypts and deserializes it. If the stored license has no number, Load gives it a
 * new number and a 30-day update period, then writes it back through EncryptAndSave. CheckLicense
 * is the main entry point: it copies in a candidate file that IsValid accepts, then loads the
 * result and invalidates a black-listed license, returning a placeholder on any failure. Each
 * cipher operation takes its key and IV from GetSecurityKey.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;
using Ellenia.Core.Services.Model;

namespace Ellenia.Core.Gui.Helpers
{
    public sealed class LicenseManager
    {
        private readonly string _dataFile = "license.dat";

        /// <summary>
        /// Decrypts a license from bytes already in memory, with the same cipher settings as Load.
        /// The XML reader refuses DTDs and has no resolver, so the document cannot pull in outside
        /// content.
        /// </summary>
        public License Decrypt(byte[] data)
        {
            var _securityKey = GetSecurityKey();

            using (var memoryStream = new MemoryStream(data))
            {
                ICryptoTransform cryptoTransform = new DESCryptoServiceProvider
                {
                    Key = _securityKey,
                    IV = _securityKey
                }.CreateDecryptor();

                using (var cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Read))
                using (var xmlReader = XmlReader.Create(cryptoStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    var license = new XmlSerializer(typeof(License));
                    return license.Deserialize(xmlReader) as License;
                }
            }
        }

        public License Load()
        {
            // The name is joined straight onto UserDataPath, so that path must already end with a
            // directory separator.
            var fileName = Folders.UserDataPath + _dataFile;

            if (!File.Exists(fileName))
                throw new Exception("Brak pliku licencji programu");

            License license;
            try
            {
                // The file is opened for read/write with FileShare.None. Loading therefore fails
                // while another handle holds the file, and also when the file is read-only.
                using (
                    var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    var _securityKey = GetSecurityKey();

                    ICryptoTransform cryptoTransform = new DESCryptoServiceProvider
                    {
                        Key = _securityKey,
                        IV = _securityKey
                    }.CreateDecryptor();

                    using (var cryptoStream = new CryptoStream(fileStream, cryptoTransform, CryptoStreamMode.Read))
                    using (var xmlReader = XmlReader.Create(cryptoStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    {
                        var licenseReader = new XmlSerializer(typeof(License));
                        license = licenseReader.Deserialize(xmlReader) as License;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Nieporawny plik licencji programu", ex);
            }

            // A license without a number is treated as new. It gets an upper-case GUID as its
            // number, updates until 30 days after today, and is written back, so every later Load
            // returns that same number.
            if (string.IsNullOrEmpty(license.LicenseNo))
            {
                license.LicenseNo = Guid.NewGuid().ToString().ToUpper();
                license.UpdatesTo = DateTime.Today.AddDays(30);
                EncryptAndSave(license);
            }

            return license;
        }

        /// <summary>
        /// Applies Load's decryption to any given path. It returns false for any failure at all and
        /// true only when the decrypted license has a non-empty number.
        /// </summary>
        public bool IsValid(string file)
        {
            try
            {
                using (
                    var fileStream = new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    var _securityKey = GetSecurityKey();

                    ICryptoTransform cryptoTransform = new DESCryptoServiceProvider
                    {
                        Key = _securityKey,
                        IV = _securityKey
                    }.CreateDecryptor();

                    using (var cryptoStream = new CryptoStream(fileStream, cryptoTransform, CryptoStreamMode.Read))
                    using (var xmlReader = XmlReader.Create(cryptoStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    {
                        var licenseReader = new XmlSerializer(typeof(License));
                        var license = licenseReader.Deserialize(xmlReader) as License;
                        return !string.IsNullOrEmpty(license.LicenseNo);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The file is opened with FileMode.Open, so it must already exist. Load calls this only
        /// after its File.Exists check has passed.
        /// </summary>
        public void EncryptAndSave(License license)
        {
            var licenseWriter = new XmlSerializer(license.GetType());
            using (var memoryStream = new MemoryStream())
            {
                licenseWriter.Serialize(memoryStream, license);
                var data = memoryStream.GetBuffer();

                using (var fileStream = new FileStream(Folders.UserDataPath + _dataFile, FileMode.Open,
                    FileAccess.Write, FileShare.None))
                {
                    var _securityKey = GetSecurityKey();

                    ICryptoTransform cryptoTransform = new DESCryptoServiceProvider
                    {
                        Key = _securityKey,
                        IV = _securityKey
                    }.CreateEncryptor();

                    using (var cryptoStream = new CryptoStream(fileStream, cryptoTransform, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(data, 0, data.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Clears a read-only flag first, because File.Copy fails when the overwrite target is
        /// read-only. The copy replaces the data file byte for byte, with no check of its own.
        /// </summary>
        public void Save(string file)
        {
            var dataFile = Folders.UserDataPath + _dataFile;
            if (File.Exists(dataFile))
                File.SetAttributes(dataFile, File.GetAttributes(dataFile) & ~FileAttributes.ReadOnly);
            File.Copy(file, dataFile, true);
        }

        /// <summary>
        /// All the methods here encrypt and decrypt with these eight bytes as both key and IV.
        /// Changing them would make every existing license file unreadable.
        /// </summary>
        private byte[] GetSecurityKey()
        {
            return new byte[]
            {
                0x10,
                0x20,
                0x30,
                0x40,
                0x50,
                0x60,
                0x70,
                0x80
            };
        }

        public License CheckLicense(string licensefile)
        {
            try
            {
                var licenseManager = new LicenseManager();
                // A candidate file is copied over the data file only when it decrypts to a license
                // with a number. Otherwise the existing data file is loaded unchanged.
                if (!string.IsNullOrEmpty(licensefile) && licenseManager.IsValid(licensefile))
                    licenseManager.Save(licensefile);

                var license = licenseManager.Load();
                if (license != null && BlackList.Contains(license.LicenseNo))
                    license.Invalidate();

                return license;
            }
            catch (Exception ex)
            {
                // Any failure, including a missing or unreadable file, comes back as a license
                // with a fresh number. The error text is carried in Address, so callers always
                // receive a License and never an exception.
                return new License
                {
                    LicenseNo = Guid.NewGuid().ToString().ToUpper(),
                    Address = ex.Message
                };
            }
        }

        /// <summary>
        /// Writes the buffer unchanged, creating or truncating the data file. No encryption is
        /// applied here, so Load can read the result only if the buffer is already in the encrypted
        /// form.
        /// </summary>
        public void Save(byte[] buffer)
        {
            using (var licenseFile = new FileStream(Folders.UserDataPath + _dataFile, FileMode.Create,
                FileAccess.Write, FileShare.None))
            {
                licenseFile.Write(buffer, 0, buffer.Length);
            }
        }

        /// <summary>
        /// A new array is built on each read. CheckLicense invalidates a loaded license whose
        /// number equals an entry exactly.
        /// </summary>
        public IList<string> BlackList => new[]
        {
            "d403067b-3602-4141-b872-c301c97c8d55"
        };
    }
}
