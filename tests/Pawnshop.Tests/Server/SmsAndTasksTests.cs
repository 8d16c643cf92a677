using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using WebStandIn;
using Xunit;

namespace Pawnshop.Tests.Server
{
    /// <summary>
    /// The automatic schedule tasks the server makes when a company starts work
    /// (IMaintenanceService.StartingActions, as the host calls it for every company).
    /// </summary>
    [Collection("Server")]
    public class SmsAndTasksTests
    {
        private readonly ServerFixture _server;

        public SmsAndTasksTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void StartingActionsMakeOnePaymentReminderForALoanOverdueByADay()
        {
            var point = SmsAndTasksData.AddPoint(_server);
            SmsAndTasksData.AddLoan(_server, point, null, DateTime.Today.AddDays(-1));
            _server.Get<ISettingsService>().UpdateSetting((int)SettingItem.SchedulePaymentDeadline, ((int)ScheduleDays.OneDayAfter).ToString(), point, SmsAndTasksData.Admin);

            var maintenance = _server.Get<IMaintenanceService>();
            maintenance.StartingActions(point);
            maintenance.StartingActions(point); // a second start on the same day adds nothing

            var schedules = _server.Get<IScheduleService>();
            var loader = schedules.GetDataLoader(typeof(ScheduleView));
            loader.SetFilter(new List<ICriterion> { Expression.Eq("IdCompany", point) });
            var task = Assert.Single(loader.GetDataItems<ScheduleView>(0, 100));
            Assert.Equal(101, task.ActionId);
            Assert.Equal(DateTime.Today, task.ActionDate);
            Assert.StartsWith("Termin spłaty w dniu: ", task.Description);
            Assert.EndsWith("(1 umowa)", task.Description);
            Assert.Equal(1, schedules.GetCurrentScheduleCount(point));
        }

        /// <summary>A customer born in 2004 has the month of his PESEL raised by 20.</summary>
        [Fact]
        public void StartingActionsRemindOfTheBirthdayOfACustomerBornAfter2000()
        {
            var point = SmsAndTasksData.AddPoint(_server);
            var today = DateTime.Today;
            _server.Get<ICustomerService>().UpdateCustomer(new Customer { Name = "Nowak Adam", Pesel = string.Format("04{0:00}{1:00}12345", today.Month + 20, today.Day), Address = new Address { City = "Kraków" } });
            _server.Get<ISettingsService>().UpdateSetting((int)SettingItem.ScheduleCustomerDayOfBirth, ((int)ScheduleDays.Today).ToString(), point, SmsAndTasksData.Admin);

            _server.Get<IMaintenanceService>().StartingActions(point);

            var loader = _server.Get<IScheduleService>().GetDataLoader(typeof(ScheduleView));
            loader.SetFilter(new List<ICriterion> { Expression.Eq("IdCompany", point) });
            Assert.StartsWith("Urodziny w dniu: ", Assert.Single(loader.GetDataItems<ScheduleView>(0, 100), x => x.ActionId == 105).Description);
        }
    }

    /// <summary>
    /// A server of its own whose clock reads midday: the SMS scheduler runs only between 07:00
    /// and 21:00 of the server's time, so the server runs in the zone where it is now 12:xx.
    /// </summary>
    public class SmsAndTasksMiddayServer : ServerFixture
    {
        public SmsAndTasksMiddayServer() : base(MiddayZone())
        {
        }

        private static string MiddayZone()
        {
            // Etc/GMT-N is N hours ahead of UTC.
            var offset = 12 - DateTime.UtcNow.Hour;
            return offset == 0 ? "Etc/GMT" : "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset);
        }
    }

    public class SmsAndTasksSchedulerTests : IClassFixture<SmsAndTasksMiddayServer>
    {
        private readonly ServerFixture _server;

        public SmsAndTasksSchedulerTests(SmsAndTasksMiddayServer server)
        {
            _server = server;
        }

        /// <summary>
        /// A contact SMS added while the SMS service does not answer stays queued; the scheduler,
        /// started by turning SMS on (setting 410), sends it on its first run a minute later.
        /// </summary>
        [Fact]
        public void TheSchedulerSendsAQueuedContactSmsToTheGateway()
        {
            const string phone = "600100200", text = "Przypominamy o terminie spłaty pożyczki";
            var point = SmsAndTasksData.AddPoint(_server);
            var loan = SmsAndTasksData.AddLoan(_server, point, phone, DateTime.Today.AddDays(30));
            var configuration = _server.Get<IConfigurationService>();
            var schemeId = configuration.UpdateScheme(new ContactScheme { Name = "SMS", IdCompany = point, SubType = ContactSubType.Loan, ContactType = ContactType.Sms }, false, point, SmsAndTasksData.Admin);
            var scheme = configuration.GetContactSchemes(point, (int)ContractType.Loan).Single(x => x.Id == schemeId);

            var settings = _server.Get<ISettingsService>();
            settings.UpdateSetting((int)SettingItem.SmsGateway, "0", point, SmsAndTasksData.Admin); // SMSApi, at smsapi_url
            settings.UpdateSetting((int)SettingItem.SmsParameter1, "lombard", point, SmsAndTasksData.Admin);
            settings.UpdateSetting((int)SettingItem.SmsParameter2, "tajne", point, SmsAndTasksData.Admin);
            settings.UpdateSetting((int)SettingItem.SmsLoansDays, ((int)ScheduleDays.Today).ToString(), point, SmsAndTasksData.Admin);
            settings.UpdateSetting((int)SettingItem.SmsEnabled, "1", point, SmsAndTasksData.Admin);

            // As ContractAddContactViewModel saves an SMS contact.
            var events = _server.Get<IEventsService>();
            events.AddContact(new Contact
            {
                IdContract = loan, IdCompany = point, UserSymbol = SmsAndTasksData.Admin, Schema = scheme, Type = scheme.ContactType,
                Date = DateTime.Today, Time = DateTime.Now, RegDescription = text,
                SmsInfo = new SmsInfo { Status = SmsStatus.Queued, StatusDate = DateTime.Now, PhoneNo = phone }
            }, new List<Document>(), null);
            Func<SmsInfo> sms = () => events.GetLoanHistory(loan).Events.OfType<Contact>().Single().SmsInfo;
            Assert.Equal(SmsStatus.ToSend, sms().Status);
            Assert.Equal(1, sms().Attempts);

            using (var web = new WebServer(_server.WebPort))
            {
                for (var i = 0; i < 180 && sms().Status == SmsStatus.ToSend; i++)
                    Thread.Sleep(1000);

                Assert.Equal(SmsStatus.Sent, sms().Status);
                var message = Assert.Single(web.Messages);
                Assert.Equal(new[] { "smsapi", phone, text, "lombard" }, new[] { message.Source, message.Number, message.Text, message.Login });
            }
        }
    }

    public class SmsWindowTests : PawnshopTests, IClassFixture<SmsAndTasksMiddayServer>
    {
        public SmsWindowTests(SmsAndTasksMiddayServer server) : base(server)
        {
        }

        /// <summary>
        /// A purchase due today got its automatic SMS (a day before) from yesterday's run; today's
        /// run, which starts the day after the last one, sends it no second SMS. A loan due today
        /// gets its SMS on that run, its text made from the loan's codes under the point's whole
        /// settings; a paid-off and a cancelled loan due today get none. (The scheduler's next run
        /// is an hour later, so all are seen on one run.)
        /// </summary>
        [Fact]
        public void TheSchedulerTextsALoanDueTodayAndAPurchaseOnlyOnceAhead()
        {
            var point = AddPoint();
            Func<Loan> dueToday = () =>
            {
                var loan = NewLoan(point);
                loan.TermDate = loan.DueDate = loan.StartDueDate = Today;
                loan.Limits = LoanLimits.Default(Today);
                return Events.GetLoanHistory(Events.SaveContract(loan, NoDocuments, null)).Loan;
            };
            var idLoan = dueToday().Id;
            var paidOff = dueToday();
            Events.AddPayment(NewPayment(paidOff, 1000, Payment.TotalPaymentAndPawnsReturn), null, ContractStatus.Archived, null, NoDocuments, null);
            var cancelled = dueToday();
            Events.AddPayment(NewPayment(cancelled, 0, Payment.CancelConract), null, ContractStatus.Canceled, null, NoDocuments, null);
            var purchase = Stamp(new Purchase
            {
                ContractNo = Numbered(Events.GetNextPurchaseNumber(Today, NumberingType.Yearly, "S", point), "S"), Customer = NewCustomer(),
                Type = Purchase.REDEMPTION, Status = ContractStatus.Current, StatusDate = Today, Amount = 800, ThingsValue = 800,
                StartRedemptionDate = Today, RedemptionDate = Today, RedemptionProfit = 80, Balance = -800, RegDescription = "Skup towaru"
            }, point);
            AddThing(purchase, "Zegarek", 800, ThingStatus.Stored);
            var id = Events.SaveContract(purchase, NoDocuments, null);
            var configuration = Server.Get<IConfigurationService>();
            var schemeId = configuration.UpdateScheme(new ContactScheme { Name = "SMS", IdCompany = point, SubType = ContactSubType.Purchase, ContactType = ContactType.Sms, Auto = true, DefaultNote = "Przypominamy o terminie odkupu" }, false, point, Admin);
            var scheme = configuration.GetContactSchemes(point, (int)ContractType.Purchase).Single(x => x.Id == schemeId);
            // What yesterday's run left: its SMS and its date.
            Events.AddContact(new Contact { IdContract = id, IdCompany = point, UserSymbol = "", Schema = scheme, Type = scheme.ContactType, Auto = true,
                Date = Today.AddDays(-1), Time = DateTime.Now.AddDays(-1), RegDescription = scheme.DefaultNote }, NoDocuments, null);
            var settings = Server.Get<ISettingsService>();
            settings.UpdateSetting((int)SettingItem.SmsExecutionDate, Today.AddDays(-1).ToString("yyyy-MM-dd"), point, Admin);
            settings.UpdateSetting((int)SettingItem.SmsPurchaseDays, ((int)ScheduleDays.OneDayBefore).ToString(), point, Admin);
            configuration.UpdateScheme(new ContactScheme { Name = "SMS", IdCompany = point, SubType = ContactSubType.Loan, ContactType = ContactType.Sms, Auto = true, DefaultNote = "Dziś mija termin spłaty pożyczki" }, false, point, Admin);
            settings.UpdateSetting((int)SettingItem.SmsLoansDays, ((int)ScheduleDays.Today).ToString(), point, Admin);

            settings.UpdateSetting((int)SettingItem.SmsEnabled, "1", point, Admin);
            Func<DateTime?> lastRun = () => configuration.GetSettings(point).SmsExecutionDate;
            for (var i = 0; i < 180 && lastRun() != Today; i++)
                Thread.Sleep(1000);

            Assert.Equal(Today, lastRun());
            Assert.Equal(Today.AddDays(-1), Events.GetPurchaseHistory(id).Events.OfType<Contact>().Single().Date);
            Assert.Equal("Dziś mija termin spłaty pożyczki", Events.GetLoanHistory(idLoan).Events.OfType<Contact>().Single().RegDescription);
            Assert.Empty(new[] { paidOff, cancelled }.SelectMany(x => Events.GetLoanHistory(x.Id).Events.OfType<Contact>()));
        }
    }

    internal static class SmsAndTasksData
    {
        public const string Admin = "ADM";

        /// <summary>A new point of the main company, which is configured first if it is not yet.</summary>
        public static int AddPoint(ServerFixture server)
        {
            var companies = server.Get<ICompanyService>();
            var main = companies.GetCompany(false);
            if (main.Id == 0)
            {
                main.Name = "Lombard";
                main.Id = companies.UpdateCompany(main, 0, Admin);
            }
            var point = main.NewPoint();
            point.Symbol = "P" + Guid.NewGuid().ToString("N").Substring(0, 8);
            return companies.UpdateCompany(point, main.Id, Admin);
        }

        /// <summary>A current loan of 500 zł of a new customer, due on the date given.</summary>
        public static int AddLoan(ServerFixture server, int point, string phone, DateTime dueDate)
        {
            var customers = server.Get<ICustomerService>();
            var customer = customers.UpdateCustomer(new Customer { Name = "Kowalski Jan", Phone = phone, SmsConsent = phone != null, Address = new Address { City = "Kraków" } });
            var date = dueDate.AddDays(-30);
            var loan = new Loan
            {
                IdCompany = point, UserSymbol = Admin, ContractNo = new Number("P", date.Year, 1), Date = date, Time = date,
                Status = ContractStatus.Active, StatusDate = date, IdCustomer = customer, Customer = customers.GetCustomer(customer),
                Amount = 500, PawnsEstimatedValue = 800, DueDate = dueDate, StartDueDate = dueDate, TermDate = dueDate
            };
            return server.Get<IEventsService>().SaveContract(loan, new List<Document>(), null);
        }
    }
}
