/*
 * Starts the client's service registration against the shared test server and checks calls made
 * through ServiceLocator. ServerFixture supplies the server's folder, which holds settings.config,
 * and its own service instances for comparison. Each test starts ServiceLocator with
 * ServiceProxies.Build and stops it in a finally block, so a failed assertion does not leave it
 * running for the next test.
 */
using System;
using System.IO;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.Helpers;
using Ellenia.Pawnshop.Gui.Model;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Pawnshop.Tests.Server;
using Xunit;

namespace Pawnshop.Tests.Client
{
    /// <summary>
    /// The client's start registers a proxy for each interface the server publishes, at the
    /// server_name and server_port of settings.config (ServiceProxies, called by App), and reaches
    /// the services through ServiceLocator.
    /// </summary>
    [Collection("Server")]
    public class ServiceProxiesTests
    {
        private readonly ServerFixture _server;

        public ServiceProxiesTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void TheClientsProxiesReachTheServersServicesThroughServiceLocator()
        {
            // The client's proxy list must equal the server's published list, so a service added
            // to one side only fails here.
            Assert.Equal(global::Core.Services.Host.Program.Interfaces, ServiceProxies.Interfaces);

            ServiceLocator.Start(ServiceProxies.Build(Path.Combine(_server.Folder, "settings.config")));
            try
            {
                var version = ServiceLocator.GetService<IMaintenanceService>().GetDatabaseVersion();

                Assert.False(string.IsNullOrEmpty(version));
                // The same answer through the proxy and directly from the server shows the proxy
                // reached that server.
                Assert.Equal(_server.Get<IMaintenanceService>().GetDatabaseVersion(), version);
            }
            finally
            {
                ServiceLocator.Stop();
            }
        }

        [Fact]
        public void TheScreensGetTheSettingsOfTheCurrentPointThroughServiceLocator()
        {
            var companies = _server.Get<ICompanyService>();
            var main = companies.GetCompany(false);
            // An Id of 0 means no main company is stored yet; it is created once, and later runs
            // reuse it.
            if (main.Id == 0)
            {
                main.Name = "Lombard";
                main.Id = companies.UpdateCompany(main, 0, "ADM");
            }
            var point = main.NewPoint();
            // A random symbol keeps repeated runs against the same database from colliding on a
            // point.
            point.Symbol = "S" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var id = companies.UpdateCompany(point, main.Id, "ADM");
            _server.Get<ISettingsService>().UpdateSetting((int)SettingItem.DaysOfWithdrawal, "30", id, "ADM");

            ServiceLocator.Start(ServiceProxies.Build(Path.Combine(_server.Folder, "settings.config")));
            try
            {
                Global.SetPoint(id);
                Assert.Equal(30, ((Settings)ServiceLocator.GetService<CoreSettings>()).DaysOfWithdrawal);
                Global.SetPoint(main.Id);
                // The main point must not see the 30 stored for the new point; 14 is expected
                // there.
                Assert.Equal(14, ((Settings)ServiceLocator.GetService<CoreSettings>()).DaysOfWithdrawal);
            }
            finally
            {
                // The current point is reset before stopping, so later tests in the "Server"
                // collection do not start on this one.
                Global.Reset();
                ServiceLocator.Stop();
            }
        }
    }
}
