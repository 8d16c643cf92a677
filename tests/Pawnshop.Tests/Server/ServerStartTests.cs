/*
 * Checks, on the shared server, that the database a started server created has a version, and that
 * checking it again against this assembly's version leaves that version as it was. A second test
 * saves a customer over remoting and reads it back by id and by search.
 */
using System.Linq;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Pawnshop.Services.Model;
using Xunit;

namespace Pawnshop.Tests.Server
{
    [Collection("Server")]
    public class ServerStartTests
    {
        private readonly ServerFixture _server;

        public ServerStartTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void StartCreatesTheDatabaseAndAgainFindsNothingPending()
        {
            var maintenance = _server.Get<IMaintenanceService>();
            var version = maintenance.GetDatabaseVersion();
            Assert.False(string.IsNullOrEmpty(version));

            // If CheckDatabase had applied anything, GetDatabaseVersion would read differently
            // afterwards, so the equality two lines down shows nothing was pending.
            var info = maintenance.CheckDatabase(typeof(ServerFixture).Assembly.GetName().Version, true);

            Assert.Equal(version, maintenance.GetDatabaseVersion());
            Assert.True(info.Size > 0);
        }

        [Fact]
        public void ARemotingClientAddsACustomerAndReadsItBack()
        {
            var customers = _server.Get<ICustomerService>();

            var id = customers.UpdateCustomer(new Customer { Name = "Kowalski Jan", Pesel = "80010112345", Address = new Address { City = "Kraków" } });

            var customer = customers.GetCustomer(id);
            Assert.Equal("Kowalski Jan", customer.Name);
            Assert.Equal("Kraków", customer.Address.City);
            // The customer is found again by its name and PESEL, with the third criterion left
            // null.
            Assert.Contains(id, customers.GetCustomerIds("Kowalski Jan", "80010112345", null));
        }
    }
}
