/*
 * Runs CheckDatabase, the client's start-up database step, against a ServerFixture of the class's
 * own through IClassFixture, not the shared "Server" collection, because these tests rewrite the
 * Updates table and drop the database. Raw commands go through a LINQ to SQL DataContext opened on
 * the data_source read from the server folder's settings.config. The second argument of
 * CheckDatabase is the licence's demo flag: true refuses an old database, while false updates it.
 */
using System;
using System.Data.Linq;
using System.IO;
using System.Xml.Linq;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model;
using Xunit;

namespace Pawnshop.Tests.Server
{
    /// <summary>
    /// The database step of the client's start (IDatabaseService.CheckDatabase with the licence's
    /// demo flag), on a server of its own: the tests age and drop its database.
    /// </summary>
    public class DatabaseStartTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// The assembly version of the test's server fixture, passed as the running application's
        /// version.
        /// </summary>
        private static readonly Version Version = typeof(ServerFixture).Assembly.GetName().Version;
        private readonly ServerFixture _server;

        public DatabaseStartTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void ADatabaseOlderThanThreeMonthsIsRefusedToADemoAndUpdatedForALicence()
        {
            // Four months back, past the three-month limit the test name sets.
            var created = DateTime.Today.AddMonths(-4);
            var dataSource = XElement.Load(Path.Combine(_server.Folder, "settings.config")).Element("data_source").Value;
            using (var context = new DataContext(dataSource))
                context.ExecuteCommand("UPDATE Updates SET Date = {0}", created);
            var maintenance = _server.Get<IMaintenanceService>();

            // With the demo flag set, the check throws LicenceException.
            var refusal = Assert.Throws<LicenceException>(() => maintenance.CheckDatabase(Version, true));

            Assert.Equal("Błąd aktualizacji baz danych! Przed odtworzeniem bazy danych wczytaj klucz licencyjny programu!", refusal.Message);
            // With a licence the same database is accepted, and the reported creation date is the
            // one written above.
            Assert.Equal(created, maintenance.CheckDatabase(Version, false).Created);
        }

        [Fact]
        public void ADatabaseWhoseUpdatesKeepNoVersionIsUpdated()
        {
            var dataSource = XElement.Load(Path.Combine(_server.Folder, "settings.config")).Element("data_source").Value;
            using (var context = new DataContext(dataSource))
                context.ExecuteCommand("UPDATE Updates SET AppVersion = NULL");

            Assert.NotNull(_server.Get<IMaintenanceService>().CheckDatabase(Version, false));
        }

        [Fact]
        public void AfterTheDropTheNextStartFindsANewDatabaseToConfigure()
        {
            var companies = _server.Get<ICompanyService>();
            var main = companies.GetCompany(false);
            main.Name = "Lombard";
            // Names and saves the main company, so configuration is not required before the drop.
            companies.UpdateCompany(main, 0, "ADM");
            var maintenance = _server.Get<IMaintenanceService>();
            Assert.False(_server.Get<IConfigurationService>().ConfigurationRequired());

            maintenance.DropDatabase();
            // After the drop, CheckDatabase leaves a database that needs configuring again.
            maintenance.CheckDatabase(Version, true);

            Assert.True(_server.Get<IConfigurationService>().ConfigurationRequired());
        }
    }
}
