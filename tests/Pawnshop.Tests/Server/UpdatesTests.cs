using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model;
using Xunit;

namespace Pawnshop.Tests.Server
{
    /// <summary>
    /// The update check through a started host, against the update server's stand-in
    /// (stubs/UpdatesFtp/updates_ftp.py, Debian's pyftpdlib) on the fixture's FtpPort, serving a
    /// folder laid out as FtpDownloader reads it. The licence is the one the client passes when
    /// it has no licence file (Core.Gui LicenseManager.CheckLicense): a demo with only a number.
    /// </summary>
    [Collection("Server")]
    public class UpdatesTests : IDisposable
    {
        private static readonly byte[] Installer = Encoding.ASCII.GetBytes("MZ installer of 7.3.1.0");

        private readonly ServerFixture _server;
        private readonly string _ftpFolder = Path.Combine(Path.GetTempPath(), "ftp" + Guid.NewGuid().ToString("N"));
        private readonly Process _ftp;

        public UpdatesTests(ServerFixture server)
        {
            _server = server;
            Directory.CreateDirectory(Path.Combine(_ftpFolder, "updates", "7.2.0.0"));
            Directory.CreateDirectory(Path.Combine(_ftpFolder, "updates", "7.3.1.0"));
            Directory.CreateDirectory(Path.Combine(_ftpFolder, "tmp"));
            File.WriteAllBytes(Path.Combine(_ftpFolder, "updates", "7.2.0.0", "lombard_net_setup.exe"), Encoding.ASCII.GetBytes("old"));
            File.WriteAllBytes(Path.Combine(_ftpFolder, "updates", "7.3.1.0", "lombard_net_setup.exe"), Installer);

            _ftp = Process.Start(new ProcessStartInfo("/usr/bin/python3", string.Format("\"{0}\" {1} \"{2}\"", Script(), _server.FtpPort, _ftpFolder))
                { UseShellExecute = false, RedirectStandardError = true });
            _ftp.BeginErrorReadLine();
            for (var i = 0; i < 100 && !Listening(); i++)
            {
                Assert.False(_ftp.HasExited, "pyftpdlib stopped (apt-get install python3-pyftpdlib)");
                Thread.Sleep(100);
            }
        }

        /// <summary>The stand-in's script, in the source tree above the test's folder.</summary>
        private static string Script()
        {
            for (var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); folder != null; folder = folder.Parent)
            {
                var script = Path.Combine(folder.FullName, "stubs", "UpdatesFtp", "updates_ftp.py");
                if (File.Exists(script))
                    return script;
            }
            throw new FileNotFoundException("stubs/UpdatesFtp/updates_ftp.py");
        }

        private static License NoLicenceFile()
        {
            return new License { LicenseNo = Guid.NewGuid().ToString().ToUpper(), Address = "Brak pliku licencji programu" };
        }

        [Fact]
        public void TheCheckFindsTheNewerVersionOnTheUpdateServer()
        {
            var maintenance = _server.Get<IMaintenanceService>();
            var licence = NoLicenceFile();

            var update = maintenance.CheckUpdates(new Version(7, 3, 0, 0), licence);

            Assert.NotNull(update);
            Assert.Equal(new Version(7, 3, 1, 0), update.Version);
            Assert.Equal("lombard_net_setup.exe", update.FileName);
            // The installer was fetched and is handed out by the server.
            Assert.Equal(Installer, maintenance.GetUpdate(update));
            // The check left its log line on the update server.
            var log = File.ReadAllText(Directory.GetFiles(Path.Combine(_ftpFolder, "tmp"), "*.log").Single());
            Assert.Contains("|7.3.0.0|7.3.1.0|" + licence.LicenseNo + "|", log);
        }

        [Fact]
        public void TheCheckFindsNothingWhenTheServerHasNoNewerVersion()
        {
            var update = _server.Get<IMaintenanceService>().CheckUpdates(new Version(7, 3, 1, 0), NoLicenceFile());

            Assert.Null(update);
            Assert.Empty(Directory.GetFiles(Path.Combine(_ftpFolder, "tmp")));
        }

        private bool Listening()
        {
            try
            {
                using (new TcpClient("127.0.0.1", _server.FtpPort))
                    return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            if (!_ftp.HasExited)
                _ftp.Kill();
            _ftp.WaitForExit();
            Directory.Delete(_ftpFolder, true);
            // The host keeps a fetched update in its updates folder (Ellenia.Pawnshop.Services Folders.UpdatesPath), a
            // folder of the instance under the common application data; the next test starts
            // without it.
            var instance = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Ellenia", Path.GetFileName(_server.Folder));
            if (Directory.Exists(instance))
                Directory.Delete(instance, true);
        }
    }
}
