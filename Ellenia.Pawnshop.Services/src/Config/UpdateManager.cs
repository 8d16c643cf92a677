/*
 * Finds and fetches program updates from two sources: version-named folders under the local
 * updates path, and the FTP server reached through FtpDownloader. CheckRemoteUpdates reads the
 * newest remote version and logs the check to the server. When that version is newer than current,
 * it downloads the setup file. SaveLocal stores a returned Update under UpdatesPath plus its
 * version, which is the same path CheckLocalUpdates rebuilds, so a saved update can later be found
 * locally. GetLastVersion serves the local check only.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Utils;


namespace Ellenia.Pawnshop.Services.Config
{
    public class UpdateManager
    {
        // The update server and its login: settings updates_url, updates_user, updates_password.
        private string _url = AppSetting.Get("updates_url", "ftp://ftp.updates.example");
        private string _userName = AppSetting.Get("updates_user", "updates_user");
        private string _password = AppSetting.Get("updates_password", "<ftp-password>");


        public Update CheckLocalUpdates(Version current)
        {
            var updatesPath = Folders.UpdatesPath;

            if (!string.IsNullOrEmpty(updatesPath) && Directory.Exists(updatesPath))
            {
                // Gives the highest folder name that parses as a version, or 0.0 when none does;
                // 0.0 is never greater than current, so no local update is reported.
                var version = GetLastVersion(updatesPath);

                if (version > current)
                {
                    // No separator is inserted, so this matches the path SaveLocal builds by the
                    // same concatenation.
                    var files = Directory.GetFiles(updatesPath + version);

                    if (files.Count() > 0)
                    {
                        // Only the first listed file is used; its name and bytes become the
                        // Update.
                        var fileInfo = new FileInfo(files[0]);

                        return new Update
                               {
                                   Version  = version,
                                   FileName = fileInfo.Name,
                                   Data     = File.ReadAllBytes(files[0])
                               };
                    }
                }
            }

            return null;
        }


        public Update CheckRemoteUpdates(Version current, License license, bool firstRun)
        {
            var ftpWorker = new FtpDownloader(_url, _userName, _password);
            // Called outside the try below, so an FTP failure here propagates to the caller.
            var version = ftpWorker.LastVersion();

            // firstRun forces the log upload even when nothing is newer; the download below still
            // requires a newer version.
            if (firstRun || version > current)
            {
                try
                {
                    // Pipe-separated record of the time, both versions and the license fields.
                    // Version.ToString(4) throws when a version has fewer than four parts; the
                    // empty catch absorbs that, and the log is skipped.
                    var logData =
                        string.Format(
                            "{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}", 
                            DateTime.Now.ToString(),
                            current.ToString(4),
                            version.ToString(4),
                            license.LicenseNo,
                            license.Nip,
                            license.PawnshopNip,
                            license.UpdatesTo,
                            license.PawnshopName); 
                
                    // The log file is named by the current time to the second, under /tmp on the
                    // server.
                    ftpWorker.UploadFile(string.Format("/tmp/{0:yyMMddHHmmss}.log", DateTime.Now), Encoding.UTF8.GetBytes(logData));
                }
                catch 
                {                    
                }
                
                if (version > current)
                {
                    var file = string.Format("/updates/{0}/{1}", version.ToString(), "lombard_net_setup.exe");
                    var data = ftpWorker.DownloadFile(file);

                    // DownloadFile returns null for a zero or unknown size; null is then returned
                    // here, just as when nothing is newer.
                    if (data != null)
                    {
                        return new Update
                               {
                                   Version  = version,
                                   FileName = "lombard_net_setup.exe",
                                   Data     = data
                               };
                    }
                }
            }

            return null;
        }


        public void SaveLocal(Update update)
        {
            // Same path scheme as CheckLocalUpdates. CreateDirectory does nothing if the folder
            // exists, and FileMode.Create overwrites an earlier file of the same name.
            var file = (Folders.UpdatesPath + update.Version);

            Directory.CreateDirectory(file);

            using (var fs = new FileStream(Path.Combine(file, update.FileName), FileMode.Create, FileAccess.ReadWrite))
            {                
                using(var bw = new BinaryWriter(fs))
                {
                    bw.Write(update.Data);
                }                
            }
        }


        private Version GetLastVersion(string upgPath)
        {
            var maxVersion = new Version();
            var dirs = Directory.GetDirectories(upgPath);

            foreach (var d in dirs)
            {
                // Stays 0.0 when the folder name doesn't parse, for example a folder called temp,
                // so that folder can never be chosen.
                var version = new Version(); 

                try
                {
                    version = new Version(new DirectoryInfo(d).Name);
                }
                catch (Exception)
                {
                }
                
                // Version compares component by component as numbers, so 1.10 beats 1.9, where a
                // string comparison would not.
                if (version > maxVersion)
                {
                    maxVersion = version;
                }
            }

            return maxVersion;
        }
    }
}
