/*
 * Tests the core services one job per test through the server's proxies: backup and restore, users
 * and logging in, permission profiles, companies and points, settings, loan schemes, the event
 * log, customers and schedule tasks. All tests in the "Server" collection share one database, so
 * Unique gives each name and symbol a random suffix. AddPoint gives a test a fresh point, which
 * keeps each test's queries and counts to its own rows. Calls that change data pass Admin or a
 * unique symbol as the acting user, and the event log test filters on that symbol.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Xunit;

namespace Pawnshop.Tests.Server
{
    /// <summary>
    /// One test per job of the core services, through the remoting proxies and with the members the
    /// client's view models call. The tests share the server's database, so each names its own data.
    /// </summary>
    [Collection("Server")]
    public class CoreServicesTests
    {
        /// <summary>
        /// Symbol passed as the acting user to the saving calls.
        /// </summary>
        private const string Admin = "ADM";
        private readonly ServerFixture _server;

        public CoreServicesTests(ServerFixture server)
        {
            _server = server;
        }

        private static string Unique(string prefix)
        {
            // The prefix followed by the first eight hex digits of a new Guid without dashes, e.g.
            // "U" plus eight characters.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>
        /// A new point of the main company, which is configured first if it is not yet.
        /// </summary>
        private int AddPoint()
        {
            var companies = _server.Get<ICompanyService>();
            var main = companies.GetCompany(false);
            // Id 0 means the main company has not been saved yet. It is saved once, and its new Id
            // is kept so the point can be added under it.
            if (main.Id == 0)
            {
                main.Name = "Lombard";
                main.Id = companies.UpdateCompany(main, 0, Admin);
            }
            var point = main.NewPoint();
            point.Symbol = Unique("P");
            // Saves the point under the main company's Id and returns the point's new Id.
            return companies.UpdateCompany(point, main.Id, Admin);
        }

        private int AddCustomer(string name)
        {
            // Saves a new customer with only a name and a city, and returns the Id the service
            // assigns.
            return _server.Get<ICustomerService>().UpdateCustomer(new Customer { Name = name, Address = new Address { City = "Kraków" } });
        }

        [Fact]
        public void ARestoredBackupHoldsWhatWasThereAtBackupTimeAndNothingAddedAfter()
        {
            var maintenance = _server.Get<IMaintenanceService>();
            var folder = Path.Combine(_server.Folder, Unique("backups"));
            var before = AddCustomer(Unique("Przed "));

            // Backs up into a fresh folder under the server's folder, so the folder holds only
            // this backup.
            maintenance.BackupData(true, folder, folder);
            var after = AddCustomer(Unique("Po "));
            // Single() fails unless the backup wrote exactly one .bak file. After the restore, the
            // customer added after the backup must be gone while the earlier one stays.
            maintenance.RestoreDatabase(Directory.GetFiles(folder, "*.bak").Single(), new string[0], folder);

            var customers = _server.Get<ICustomerService>();
            Assert.NotNull(customers.GetCustomer(before));
            Assert.Null(customers.GetCustomer(after));
        }

        [Fact]
        public void AUserIsAddedAuthenticatedBlockedAndDeleted()
        {
            var users = _server.Get<IUserService>();
            var security = _server.Get<ISecurityService>();
            var symbol = Unique("U");
            // Permissions are a semicolon-separated list of codes. The context below must contain
            // code "200".
            var id = users.UpdateUser(new User { Symbol = symbol, Name = "Jan Nowak", Password = "tajne1", Permissions = "100;200", IsActive = true }, true, 0, Admin);

            // Logs in with point 0. The same call with a wrong password must fail.
            var context = security.Authenticate(symbol, "tajne1", 0);
            Assert.True(context.IsAuthenticated);
            Assert.Equal(id, context.Id);
            Assert.Contains("200", context.Permissions);
            Assert.False(security.Authenticate(symbol, "inne", 0).IsAuthenticated);

            users.BlockUser(id, true, 0, Admin);
            Assert.True(users.GetUser(symbol).IsBlocked);
            // Once blocked, the user cannot log in even with the right password.
            Assert.False(security.Authenticate(symbol, "tajne1", 0).IsAuthenticated);

            users.DeleteUser(id, 0, Admin);
            Assert.Null(users.GetUser(symbol));
            // After the deletion GetUser returns null, yet the symbol is still listed among the
            // user symbols.
            Assert.Contains(symbol, users.GetUserSymbols());
        }

        [Fact]
        public void AUserGivenChosenPointsLogsInOnlyAtThem()
        {
            var given = AddPoint();
            var other = AddPoint();
            var symbol = Unique("U");
            // Points is a list of point Ids enclosed in semicolons, here only the given point.
            _server.Get<IUserService>().UpdateUser(new User { Symbol = symbol, Name = "Anna Nowak", Password = "tajne1", Points = ";" + given + ";", IsActive = true }, true, 0, Admin);
            var security = _server.Get<ISecurityService>();

            // Logging in at the given point returns a context whose Points lists just that point;
            // logging in at any other point is refused.
            Assert.Equal(new[] { given }, security.Authenticate(symbol, "tajne1", given).Points);
            Assert.False(security.Authenticate(symbol, "tajne1", other).IsAuthenticated);
        }

        [Fact]
        public void APermissionProfileIsSavedReplacedAndDeleted()
        {
            var users = _server.Get<IUserService>();
            var name = Unique("Kasjer ");

            users.SavePermissionProfile(name, "100;200");
            // A second save under the same name replaces the permissions. Single() below also
            // shows that no second profile was added.
            users.SavePermissionProfile(name, "300");
            Assert.Equal("300", users.GetPermissionProfiles().Single(x => x.Name == name).Permissions);

            users.DeletePermissionProfile(name);
            Assert.DoesNotContain(users.GetPermissionProfiles(), x => x.Name == name);
        }

        [Fact]
        public void TheCompanyAndAPointAreSavedReadAndThePointDeleted()
        {
            var companies = _server.Get<ICompanyService>();
            var id = AddPoint();
            var main = companies.GetCompany(false);
            main.Phone = Unique("12 ");
            // The main company is saved with its own Id as the second argument; AddPoint passes 0
            // when it first creates it.
            companies.UpdateCompany(main, main.Id, Admin);

            Assert.False(_server.Get<ICoreConfigurationService>().ConfigurationRequired());
            Assert.Equal(main.Phone, companies.GetCompany(false).Phone);
            var point = companies.GetCompany(id, false);
            Assert.False(point.IsMain);
            // A point carries the main company's Name.
            Assert.Equal(main.Name, point.Name);
            Assert.Contains(companies.GetCompanies(null), x => x.Id == id);

            // The point is deleted with the main company's Id, after which it is neither read nor
            // listed.
            companies.DeleteCompany(id, main.Id, Admin);
            Assert.Null(companies.GetCompany(id, false));
            Assert.DoesNotContain(companies.GetCompanies(null), x => x.Id == id);
        }

        [Fact]
        public void ASettingChangedInOnePointOverridesTheGlobalValueThereOnly()
        {
            var settings = _server.Get<ISettingsService>();
            var point = AddPoint();
            var other = AddPoint();
            var list = settings.GetSettingList(point);
            // The global default of DaysOfWithdrawal is "14", and LastLoggedUser is not among the
            // listed settings.
            var days = list.Single(x => x.Id == (int)SettingItem.DaysOfWithdrawal);
            Assert.Equal("14", days.Value);
            Assert.DoesNotContain(list, x => x.Id == (int)SettingItem.LastLoggedUser);

            days.Value = "30";
            // Two forms of UpdateSetting: one takes the setting object, the other its id and a
            // string value.
            settings.UpdateSetting(days, point, Admin);
            settings.UpdateSetting((int)SettingItem.NBPRate, "5.75", point, Admin);

            var configuration = _server.Get<IConfigurationService>();
            Assert.Equal(30, configuration.GetSettings(point).DaysOfWithdrawal);
            Assert.Equal(14, configuration.GetSettings(other).DaysOfWithdrawal);
            // Point 0 reads the global value, which stays "14" after the change made at one point.
            Assert.Equal("14", settings.GetSetting((int)SettingItem.DaysOfWithdrawal, 0).Value);
            // The rate set at one point is read as "5.75" at another point too, unlike the days of
            // withdrawal.
            Assert.Equal("5.75", settings.GetSetting((int)SettingItem.NBPRate, other).Value);
        }

        [Fact]
        public void ASchemeIsAddedMadeTheDefaultAndDeactivated()
        {
            var configuration = _server.Get<IConfigurationService>();
            var point = AddPoint();
            var id = configuration.UpdateScheme(new LoanScheme { Name = Unique("Pożyczka "), IdCompany = point, NumberPrefix = "P" }, false, point, Admin);

            // The scheme becomes the point's default and is listed among its loan schemes.
            configuration.SetAsDafaultScheme(id, point);
            Assert.Equal(id, configuration.GetDefaultLoanScheme(point).Id);
            Assert.Contains(configuration.GetLoanSchemes(point), x => x.Id == id);

            configuration.SetSchemeActivation(id, false, point, Admin);
            // A deactivated scheme can still be read by Id but drops out of the point's loan
            // schemes.
            Assert.False(configuration.GetScheme(id).IsActive);
            Assert.DoesNotContain(configuration.GetLoanSchemes(point), x => x.Id == id);
        }

        [Fact]
        public void TheEventLogListsSummarisesAndClearsTheOperations()
        {
            var configuration = _server.Get<ICoreConfigurationService>();
            var symbol = Unique("L");
            // A unique symbol is passed as the acting user, so filtering the log on UserSymbol
            // catches only the two operations made here: adding and blocking the user.
            var id = configuration.UpdateUser(new User { Symbol = Unique("U"), Password = "x", IsActive = true }, true, 0, symbol);
            configuration.BlockUser(id, true, 0, symbol);

            var filter = new List<ICriterion> { Expression.Eq("UserSymbol", symbol) };
            var loader = configuration.GetDataLoader(typeof(EventsLog));
            loader.SetFilter(filter);
            Assert.Equal(2, loader.GetDataCount());
            Assert.Contains(loader.GetDataItems<EventsLog>(0, 100), x => x.Description.StartsWith("Zablokowanie użytkownika"));
            // The summary's single row carries the entry count in Id.
            Assert.Equal(2, configuration.GetLogsSummary(filter).Single().Id);

            // ClearEventLog takes no filter, and the same loader counts 0 afterwards.
            configuration.ClearEventLog();
            Assert.Equal(0, loader.GetDataCount());
        }

        [Fact]
        public void CustomersAreAddedFoundThroughTheDataLoaderAndUpdated()
        {
            var customers = _server.Get<ICustomerService>();
            var name = Unique("Nowak");
            var jan = AddCustomer(name + " Jan");
            var anna = AddCustomer(name + " Anna");

            var loader = customers.GetDataLoader(typeof(CustomerView));
            loader.SetSort(Order.Asc("Name"));
            loader.SetFilter(Expression.Like("Name", name + "%"));
            Assert.Equal(2, loader.GetDataCount());
            // Both names share the unique prefix matched by Like with "%", and the ascending sort
            // on Name puts the one ending "Anna" before the one ending "Jan".
            Assert.Equal(new[] { anna, jan }, loader.GetDataItems<CustomerView>(0, 100).Select(x => x.Id));

            var customer = customers.GetCustomer(jan);
            customer.Phone = "600100200";
            customer.Address.Street = "Długa";
            // The address edited inside the customer is saved by the same UpdateCustomer call.
            customers.UpdateCustomer(customer);
            Assert.Equal("600100200", customers.GetCustomer(jan).Phone);
            Assert.Equal("Długa", customers.GetCustomer(jan).Address.Street);
        }

        [Fact]
        public void ImportedCustomersAreAnonymisedOrDeleted()
        {
            var customers = _server.Get<ICustomerService>();
            var name = Unique("Kowalska");
            // The second imported customer has an empty Address.
            customers.ImportData(new List<Customer>
            {
                new Customer { Name = name + " Ewa", FamilyName = "Nowak", Pesel = "90020254321", Address = new Address { City = "Gdańsk" } },
                new Customer { Name = name + " Ola", Address = new Address() }
            });
            // Finds the imported customers by the name pattern alone, the other two criteria left
            // null.
            var ids = customers.GetCustomerIds(name + "%", null, null);
            Assert.Equal(2, ids.Count);
            var ewa = ids.Single(x => customers.GetCustomer(x).Name.EndsWith("Ewa"));
            var ola = ids.Single(x => x != ewa);

            customers.AnonimizeCustomer(ewa);
            var anonymised = customers.GetCustomer(ewa);
            // Anonymising replaces the name, family name, PESEL number and city with "***".
            Assert.Equal(new[] { "***", "***", "***", "***" }, new[] { anonymised.Name, anonymised.FamilyName, anonymised.Pesel, anonymised.Address.City });

            // A customer without contracts can be deleted, after which GetCustomer returns null.
            Assert.True(customers.CanDeleteCustomer(ola));
            customers.DeleteCustomer(ola);
            Assert.Null(customers.GetCustomer(ola));
        }

        [Fact]
        public void AScheduleTaskIsAddedListedAndFinished()
        {
            var schedules = _server.Get<ICoreScheduleService>();
            var point = AddPoint();
            var description = Unique("Telefon do klienta ");
            // The unique description lets the filter below find this task alone. The second
            // argument is left null.
            var id = schedules.UpdateSchedule(new Schedule { IdCompany = point, Date = DateTime.Now, ActionDate = DateTime.Today, Description = description }, null);

            var loader = schedules.GetDataLoader(typeof(ScheduleView));
            loader.SetFilter(new List<ICriterion> { Expression.Eq("Closed", false), Expression.MultiLike("Description", description) });
            Assert.Equal(id, loader.GetDataItems<ScheduleView>(0, 100).Single().Id);
            Assert.Equal(1, schedules.GetCurrentScheduleCount(point));

            // Closing the task removes it from the open-only filter and takes the point's current
            // task count from 1 to 0.
            schedules.SetState(id, true);
            Assert.True(schedules.GetSchedule(id).Closed);
            Assert.Equal(0, loader.GetDataCount());
            Assert.Equal(0, schedules.GetCurrentScheduleCount(point));
        }
    }
}
