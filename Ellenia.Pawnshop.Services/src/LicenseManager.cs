/*
 * Reads, checks and writes the program license, kept under the user data folder as an
 * XML-serialized License encrypted with DES. Load, IsValid and Decrypt decrypt with the same fixed
 * key, also used as the IV, that EncryptAndSave encrypts with, so any file EncryptAndSave writes
 * can be read by the other three. Load also completes a license that has no number yet, giving it
 * a new GUID and a 30-day updates window and saving it back. It rejects numbers that appear on the
 * black list. The Save overloads store data exactly as given, without encrypting or checking it.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Serialization;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Utils;


namespace Ellenia.Pawnshop.Services
{
    public sealed class LicenseManager
    {
        /// <summary>
        /// Appended directly to UserDataPath by every method that touches the license file.
        /// </summary>
        private readonly string _dataFile = "license.dat";


        /// <summary>
        /// Same decryption as Load, but from a byte array, and without Load's existence check,
        /// completion or black list check.
        /// </summary>
        public License Decrypt(byte[] data)
        {            
            var key = GetSecurityKey();

            using (var ms = new MemoryStream(data))
            {
                var tdes = new DESCryptoServiceProvider { Key = key, IV = key };
                var decryptor = tdes.CreateDecryptor();

                using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                {
                    var serializer = new XmlSerializer(typeof(License));

                    return serializer.Deserialize(cs) as License;
                }
            }
        }


        public License Load()
        {
            var file = Folders.UserDataPath + _dataFile;

            if (!File.Exists(file))
            {
                throw new Exception("Brak pliku licencji programu");
            }

            License license;

            try
            {                
                // FileShare.None locks the file while it is read, so if another process holds it
                // open this call fails and reports the file as invalid.
                using (var fs = new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    var key = GetSecurityKey();                    
                    var tdes = new DESCryptoServiceProvider {Key = key, IV = key};
                    var decryptor = tdes.CreateDecryptor();

                    using (var cs = new CryptoStream(fs, decryptor, CryptoStreamMode.Read))
                    {
                        var serializer = new XmlSerializer(typeof(License));
                        license = serializer.Deserialize(cs) as License;
                    }
                }
            }
            catch (Exception e)
            {
                // Wraps any failure to open, decrypt or deserialize, keeping the cause as the
                // inner exception.
                throw new Exception("Nieporawny plik licencji programu", e);
            }

            // A license without a number gets an uppercase GUID and an updates date 30 days from
            // today. It is then saved, so later loads take the other branch.
            if (string.IsNullOrEmpty(license.LicenseNo))
            {
                license.LicenseNo = Guid.NewGuid().ToString().ToUpper();
                license.UpdatesTo = DateTime.Today.AddDays(30);
                EncryptAndSave(license);
            }
            else
            {
                // new Guid throws on a number that is not a GUID; this sits outside the try, so
                // that exception reaches the caller unwrapped. Parsing makes the comparison
                // case-insensitive.
                if (BlackList.Contains(new Guid(license.LicenseNo)))
                {
                    throw new Exception("Nieważny plik licencji programu");
                }
            }
            
            return license;
        }


        public bool IsValid(string file)
        {
            try
            {
                using (var fs = new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    var key = GetSecurityKey();
                    var tdes = new DESCryptoServiceProvider { Key = key, IV = key };
                    var decryptor = tdes.CreateDecryptor();

                    using (var cs = new CryptoStream(fs, decryptor, CryptoStreamMode.Read))
                    {
                        var serializer = new XmlSerializer(typeof(License));
                        var license = serializer.Deserialize(cs) as License;

                        // Unlike Load, this treats an empty number as invalid and does not consult
                        // the black list; any exception returns false.
                        return !string.IsNullOrEmpty(license.LicenseNo);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }


        public void EncryptAndSave(License license)
        {
            var serializer = new XmlSerializer(license.GetType());

            using (var ms = new MemoryStream())
            {
                // The license is serialized to memory first, so the whole XML is encrypted in a
                // single write.
                serializer.Serialize(ms, license);

                var array = ms.ToArray();

                using (var fs = new FileStream(Folders.UserDataPath + _dataFile, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    var key = GetSecurityKey();
                    var tdes = new DESCryptoServiceProvider { Key = key, IV = key };
                    var encryptor = tdes.CreateEncryptor();

                    // Disposing the CryptoStream writes the final padded block, and it is closed
                    // before the FileStream.
                    using (var cs = new CryptoStream(fs, encryptor, CryptoStreamMode.Write))
                    {
                        cs.Write(array, 0, array.Length);
                    }
                }
            }
        }


        public void Save(string file)
        {
            // Overwrites any existing license file with an exact copy; nothing is decrypted or
            // checked.
            File.Copy(file, Folders.UserDataPath + _dataFile, true);
        }


        public void Save(byte[] buffer)
        {
            // FileMode.Truncate needs an existing file and throws if there is none. The bytes are
            // written unchanged, so they must already be in the encrypted form Load reads.
            using (var fs = new FileStream(Folders.UserDataPath + _dataFile, FileMode.Truncate, FileAccess.Write, FileShare.None))
            {
                fs.Write(buffer, 0, buffer.Length);
            }
        }


        /// <summary>
        /// DES takes an eight-byte key. Every method uses this same array as both key and IV, so
        /// changing it leaves existing license files unreadable.
        /// </summary>
        private byte[] GetSecurityKey()
        {
            return new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 };
        }


        /// <summary>
        /// The array is built anew on each access, and Load checks a parsed license number against
        /// its entries.
        /// </summary>
        private Guid[] BlackList
        {
            get
            {
                return new[]
                      {
                          new Guid("B37FDD1C-0579-45A7-8F0E-1B347709E887")
                      };                      
            }
        }
    }
}
