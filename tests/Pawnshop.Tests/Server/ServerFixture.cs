using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace Pawnshop.Tests.Server
{
    /// <summary>
    /// Starts the server (Core.Services.Host under Mono) from a folder of its own, on a new
    /// database of the PostgreSQL server that settings.config names and on a free port, and
    /// reaches its services over remoting as the client does.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        private static bool _channel;
        private readonly Process _process;

        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "host" + Guid.NewGuid().ToString("N"));
        public string Database { get; } = "pawnshop_test_" + Guid.NewGuid().ToString("N").Substring(0, 8);
        public int Port { get; } = FreePort();

        /// <summary>Ports on this machine the outside servers point at: the SMSApi service and the
        /// NBP page (WebStandIn), the update server (stubs/UpdatesFtp, login updates/updates).
        /// The tests that need a stand-in start it there.</summary>
        public int WebPort { get; } = FreePort();
        public int FtpPort { get; } = FreePort();

        public ServerFixture() : this(null)
        {
        }

        /// <summary>Starts the server with TZ set to the zone given (of /usr/share/zoneinfo), so
        /// that its clock reads that zone's time.</summary>
        protected ServerFixture(string timeZone)
        {
            Directory.CreateDirectory(Folder);
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
                File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
            var settingsFile = Path.Combine(Folder, "settings.config");
            var settings = XElement.Load(settingsFile);
            var dataSource = settings.Element("data_source");
            dataSource.Value = System.Text.RegularExpressions.Regex.Replace(dataSource.Value, "Initial Catalog=[^;]*", "Initial Catalog=" + Database);
            settings.Element("server_port").Value = Port.ToString();
            settings.SetElementValue("smsapi_url", "http://127.0.0.1:" + WebPort);
            settings.SetElementValue("nbp_url", "http://127.0.0.1:" + WebPort + "/xml/stopy_procentowe.xml");
            settings.SetElementValue("updates_url", "ftp://127.0.0.1:" + FtpPort);
            settings.SetElementValue("updates_user", "updates");
            settings.SetElementValue("updates_password", "updates");
            settings.Save(settingsFile);

            lock (typeof(ServerFixture))
            {
                if (!_channel)
                {
                    var formatter = new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full };
                    ChannelServices.RegisterChannel(new TcpChannel(new Hashtable { { "port", 0 } }, new BinaryClientFormatterSinkProvider(), formatter), false);
                    _channel = true;
                }
            }

            var start = new ProcessStartInfo("mono", "Core.Services.Host.exe") { WorkingDirectory = Folder, UseShellExecute = false };
            if (timeZone != null)
                start.EnvironmentVariables["TZ"] = timeZone;
            _process = Process.Start(start);
            for (var i = 0; i < 240 && !Listening(); i++)
            {
                Assert.False(_process.HasExited, "The server stopped; see " + Folder);
                Thread.Sleep(500);
            }
        }

        private static int FreePort()
        {
            var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private bool Listening()
        {
            try
            {
                using (new TcpClient("127.0.0.1", Port))
                    return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public T Get<T>()
        {
            return (T)Activator.GetObject(typeof(T), string.Format("tcp://127.0.0.1:{0}/{1}", Port, typeof(T).Name));
        }

        public void Dispose()
        {
            try
            {
                Get<Ellenia.Core.Services.Model.IDatabaseService>().DropDatabase();
            }
            finally
            {
                _process.Kill();
                _process.WaitForExit();
                Directory.Delete(Folder, true);
            }
        }
    }

    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
