/*
 * Runs the diagnostic executables under mono as separate processes and checks their exit codes and
 * the files they leave. The constructor copies the executables and their libraries from the test
 * output folder into a fresh temporary folder. Each run starts in the system temp folder, so the
 * tools have to find settings.config and services.list beside themselves. Settings writes
 * settings.config or reads it back, and Dispose kills any process named in a .pid file before
 * deleting the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Linq;
using Xunit;

namespace Pawnshop.Tests
{
    /// <summary>
    /// Ellenia.Core.Diagnostic and Pawnshop.Diagnostic run as their users run them: under Mono, from a folder of their own, started from
    /// another (as the client starts the repair from the folder it was started in).
    /// </summary>
    public class DiagnosticTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public DiagnosticTests()
        {
            Directory.CreateDirectory(_folder);
            // Only files whose names begin with the two tool prefixes or the two library prefixes
            // are copied.
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
            {
                var name = Path.GetFileName(file);
                if (name.StartsWith("Ellenia.Core.Diagnostic.") || name.StartsWith("Pawnshop.Diagnostic.") || name.StartsWith("FluentCommandLineParser.") || name.StartsWith("ServiceManager."))
                    File.Copy(file, Path.Combine(_folder, name));
            }
        }

        public void Dispose()
        {
            foreach (var pid in Directory.GetFiles(_folder, "*.pid"))
                try { Process.GetProcessById(int.Parse(File.ReadAllText(pid))).Kill(); } catch (ArgumentException) { }
            Directory.Delete(_folder, true);
        }

        private int Run(string exe, string arguments)
        {
            // The working directory is the temp folder rather than _folder, so a tool that looked
            // for its files relative to the working directory would fail these tests.
            using (var process = Process.Start(new ProcessStartInfo("mono", Path.Combine(_folder, exe) + " " + arguments) { WorkingDirectory = Path.GetTempPath(), UseShellExecute = false }))
            {
                // A run gets up to 90 seconds; one that does not finish fails the test instead of
                // hanging it.
                Assert.True(process.WaitForExit(90000));
                return process.ExitCode;
            }
        }

        private XElement Settings(string xml)
        {
            var file = Path.Combine(_folder, "settings.config");
            // A null argument only reloads the file, which is how the tests see what a run
            // changed.
            if (xml != null)
                File.WriteAllText(file, xml);
            return XElement.Load(file);
        }

        [Fact]
        public void SettingsEditSetsDatabaseAndServer()
        {
            // The starting file has a connection string, a schema named after its catalog, and a
            // combined host:port server address.
            Settings("<settings><data_source>Server=db;Initial Catalog=Old;Password=secret;</data_source><default_schema>Old.dbo</default_schema><server_address>host:1433</server_address></settings>");

            Assert.Equal(0, Run("Ellenia.Core.Diagnostic.exe", "-d New -p p$1 --srvName srv -o 9000"));

            var settings = Settings(null);
            // Only the catalog and password parts of the connection string change; the Server part
            // is kept.
            Assert.Equal("Server=db;Initial Catalog=New;Password=p$1;", settings.Element("data_source").Value);
            // The schema follows the new catalog and keeps its '.dbo' suffix.
            Assert.Equal("New.dbo", settings.Element("default_schema").Value);
            // The combined server_address element is replaced by separate server_name and
            // server_port elements.
            Assert.Null(settings.Element("server_address"));
            Assert.Equal("srv", settings.Element("server_name").Value);
            Assert.Equal("9000", settings.Element("server_port").Value);
        }

        [Fact]
        public void SettingsEditLeavesOmittedOptionsAlone()
        {
            Settings("<settings><data_source>Initial Catalog=Old;Password=secret;</data_source><default_schema>Old.dbo</default_schema><server_address>host:1433</server_address></settings>");

            // Only the password option is given this time.
            Assert.Equal(0, Run("Ellenia.Core.Diagnostic.exe", "-p new"));

            var settings = Settings(null);
            Assert.Equal("Initial Catalog=Old;Password=new;", settings.Element("data_source").Value);
            // The catalog and schema stay as they were.
            Assert.Equal("Old.dbo", settings.Element("default_schema").Value);
            // The old host:port address is still split into a name and a port, even though no
            // server option was passed.
            Assert.Equal("host", settings.Element("server_name").Value);
            Assert.Equal("1433", settings.Element("server_port").Value);
        }

        /// <summary>
        /// The first tool takes an action option and '-e' before the service name and '-a Close'
        /// for the run without a service; the second takes the service name as its only argument.
        /// </summary>
        [Theory]
        [InlineData("Ellenia.Core.Diagnostic.exe", "-a RestartService -e ", "-a Close")]
        [InlineData("Pawnshop.Diagnostic.exe", "", "")]
        public void StartingAServiceThroughTheServiceManager(string exe, string serviceOption, string noArguments)
        {
            // The server's path is relative to the list.
            File.WriteAllText(Path.Combine(_folder, "server.sh"), "exec sleep 60\n");
            // Each line of the list names the service, then the command and its arguments.
            File.WriteAllText(Path.Combine(_folder, "services.list"), "Pawnshop sh server.sh\n");

            // Exit codes: 1 when no service is named, 2 for a name missing from the list, and 0
            // when the service is started or already running.
            Assert.Equal(1, Run(exe, noArguments));
            Assert.Equal(2, Run(exe, serviceOption + "nosuch"));
            Assert.Equal(0, Run(exe, serviceOption + "Pawnshop"));
            // The service manager records the started process id in Pawnshop.pid next to the list.
            var pid = int.Parse(File.ReadAllText(Path.Combine(_folder, "Pawnshop.pid")));
            Assert.False(Process.GetProcessById(pid).HasExited);
            Assert.Equal(0, Run(exe, serviceOption + "Pawnshop"));
            // The second start leaves the running process alone: the pid file still holds the same
            // id.
            Assert.Equal(pid, int.Parse(File.ReadAllText(Path.Combine(_folder, "Pawnshop.pid"))));
        }
    }
}
