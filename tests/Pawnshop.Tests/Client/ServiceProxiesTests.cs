using System.IO;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.Helpers;
using Ellenia.Pawnshop.Services.Model;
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
            Assert.Equal(global::Core.Services.Host.Program.Interfaces, ServiceProxies.Interfaces);

            ServiceLocator.Start(ServiceProxies.Build(Path.Combine(_server.Folder, "settings.config")));
            try
            {
                var version = ServiceLocator.GetService<IMaintenanceService>().GetDatabaseVersion();

                Assert.False(string.IsNullOrEmpty(version));
                Assert.Equal(_server.Get<IMaintenanceService>().GetDatabaseVersion(), version);
            }
            finally
            {
                ServiceLocator.Stop();
            }
        }
    }
}
