/*
 * Builds four schemes with the values the scheme editors would give them, saves each for a new
 * point through UpdateScheme, and reads them back through the configuration service's per-kind
 * lists. The outgoing internals scheme then numbers and tags a store receipt that issues a
 * taken-over pledge. The purchase scheme shapes a preliminary purchase due today. The test then
 * waits for the shared midday server's SMS run and checks that the automatic contact scheme wrote
 * the expected message into that purchase's history.
 */
using System;
using System.Linq;
using System.Threading;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Xunit;

namespace Pawnshop.Tests.Server
{
    /// <summary>
    /// Schemes made as the scheme editors make them (a new scheme of the kind, with what the
    /// editor's fields set, saved through UpdateScheme; the editors are WPF windows, so the
    /// schemes are built here with the same values), read back as the dialogs read them and used
    /// by them: a goods issue and the server's automatic SMS.
    /// </summary>
    public class SchemeEditorsTests : PawnshopTests, IClassFixture<SmsAndTasksMiddayServer>
    {
        public SchemeEditorsTests(SmsAndTasksMiddayServer server) : base(server)
        {
        }

        [Fact]
        public void StoreOperationPurchaseAndContactSchemesFromTheEditorsDriveAGoodsIssueAndAnAutomaticSms()
        {
            var point = AddPoint();
            var configuration = Server.Get<IConfigurationService>();
            var withdrawal = new WithdrawalRates { Withdrawal0 = new WithdrawalItem(7, 0, 50), Withdrawal1 = new WithdrawalItem(14, 0, 100) };
            withdrawal.SetRawData();
            // UpdateScheme returns the saved id, and the order of the array is kept, so ids[0] to
            // ids[3] match the four schemes as listed.
            var ids = new Scheme[]
            {
                new InternalsScheme { Name = "Wydanie z umowy", NumberPrefix = "RW", NumberType = NumberingType.Yearly, SubType = InternalsScheme.OUT_EXTERNAL,
                    ThingType = ThingType.Used, ReportType = 1, AllPieces = true, Export = 1, CashOperation = true },
                new InternalsScheme { Name = "Przyjęcie złomu", NumberPrefix = "PM", NumberType = NumberingType.Yearly, ThingType = ThingType.ScrapMetal,
                    ProfitRate = 15, DocNoUniqueness = SalesWarning.Blocade },
                new PurchaseScheme { Name = "Umowa przedwstępna", NumberPrefix = "KP", NumberType = NumberingType.Yearly, SubType = PurchaseScheme.PRELIMINARY,
                    ChargeKind = WithdrawalChargeKind.Fix, DefaultDays = 14, AdvanceRate = 20, MinProfit = 30, OverdueProfitDailyRate = 0.5m, OverdueShift = 3, WithdrawalRates = withdrawal },
                new ContactScheme { Name = "SMS odkup", SubType = ContactSubType.Purchase, ContactType = ContactType.Sms, Auto = true,
                    DefaultNote = "Umowa #zak_nr_umowy# (#zak_rodzaj#): dziś mija termin" }
            }.Select(x => configuration.UpdateScheme(x, false, point, Admin)).ToArray();

            // What the issue dialog from a contract and the precious-metals store's receipt offer.
            var internals = configuration.GetInternalsSchemes(point);
            var issue = internals.Single(x => x.Id == ids[0]);
            // This is the same filter the issue dialog applies, so the scheme must reach that
            // dialog and not just the raw list.
            Assert.Contains(issue, internals.Where(x => x.IsOut && x.ThingType != 3 && x.ReportType == 1));
            // The boxed values are compared one element at a time, so each expected literal must
            // have the property's type; the metals check below uses 15m because a boxed int 15
            // would not equal a decimal 15.
            Assert.Equal(new object[] { true, 1, true }, new object[] { issue.AllPieces, issue.Export, issue.CashOperation });
            var metals = internals.Single(x => x.Id == ids[1]);
            Assert.Contains(metals, internals.Where(x => x.IsIn && x.ThingType == 3));
            Assert.Equal(new object[] { 15m, SalesWarning.Blocade }, new object[] { metals.ProfitRate, metals.DocNoUniqueness });
            var scheme = configuration.GetPurchaseSchemes(point).Single(x => x.Id == ids[2]);
            // The last value reads the saved withdrawal rates back, and the test expects
            // GetItem(10) to yield 100, the value given to the second item.
            Assert.Equal(new object[] { PurchaseScheme.PRELIMINARY, WithdrawalChargeKind.Fix, 20m, 30m, 0.5m, 3, 100m },
                new object[] { scheme.SubType, scheme.ChargeKind, scheme.AdvanceRate, scheme.MinProfit, scheme.OverdueProfitDailyRate, scheme.OverdueShift, scheme.WithdrawalRates.GetItem(10).Value });

            // A taken-over pledge issued from the loan's screen, as the issue dialog saves it.
            var thing = Alienate(AddLoan(point).Loan).Loan.Things[0];
            // The number is taken as of today from the scheme's numbering type and prefix, and
            // DocType carries the scheme's subtype, as the issue dialog saves them.
            var receipt = new StoreReceipt
            {
                ReceiptNo = Numbered(Store.GetNextStoreReceiptNo(Today, issue.NumberType, issue.NumberPrefix, point), issue.NumberPrefix), ExternalNo = "ZW 1",
                Date = Today, Total = 500, UserSymbol = Admin, IdCompany = point, IdStore = 1, DocType = issue.SubType, ToPoint = "Serwis"
            };
            // The thing is marked sold before saving, and the store check below then expects none
            // of it left in stock.
            thing.Status = ThingStatus.Sold;
            // The balance follows the scheme's cash flag: CashOperation is true, so 500; a scheme
            // without it would record 0.
            receipt.Items.Add(Stamp(new StoreReceiptItem(receipt) { IdContract = thing.Contract.Id, Schema = issue, Thing = thing, ContractNo = thing.Contract.ContractNo,
                Amount = 500, Quantity = 1, RegDescription = "Wyd. towaru - ZW 1", Balance = issue.CashOperation ? 500 : 0 }, point));
            var issued = Store.GetStoreReceipt(Store.SaveStoreReceipt(receipt, NoDocuments, null));
            Assert.Equal(InternalsScheme.OUT_EXTERNAL, issued.DocType);
            Assert.Equal(new object[] { ids[0], 500m }, new object[] { issued.Items.Single().IdSchema, issued.Items.Single().Balance });
            Assert.Equal(0, InStore(thing.Id));

            // A purchase of that scheme due today, as the purchase wizard makes it, gets its SMS.
            var date = Today.AddDays(-(scheme.DefaultDays ?? 30));
            // With DefaultDays 14, the contract date falls 14 days before today; 30 applies only
            // when the scheme has no default. RedemptionDate is today, so the contract is due
            // today.
            var purchase = Stamp(new Purchase
            {
                ContractType = ContractType.Purchase, ContractNo = Numbered(Events.GetNextPurchaseNumber(date, scheme.NumberType, scheme.NumberPrefix, point), scheme.NumberPrefix),
                Type = scheme.SubType, Schema = scheme, Customer = NewCustomer(), Amount = 800, ThingsValue = 800, ChargeKind = scheme.ChargeKind,
                StartRedemptionDate = Today, RedemptionDate = Today, RedemptionMinProfit = scheme.MinProfit, RedemptionProfitDailyRate = scheme.ProfitDailyRate,
                RedemptionOverdueProfitDailyRate = scheme.OverdueProfitDailyRate, AdvanceRate = scheme.AdvanceRate, WithdrawalRates = scheme.WithdrawalRates,
                WithdrawalOverdueShift = scheme.OverdueShift, Status = ContractStatus.Current, StatusDate = date, Balance = -800, RegDescription = "Umowa k-s"
            }, point);
            // The date is assigned after Stamp returns, so the purchase keeps the back-dated value
            // whatever Stamp set.
            purchase.Date = date;
            AddThing(purchase, "Zegarek", 800, ThingStatus.Pledged);
            var id = Events.SaveContract(purchase, NoDocuments, null);
            var settings = Server.Get<ISettingsService>();
            // The purchase reminder is scheduled for contracts due today, then SMS sending is
            // switched on for the point.
            settings.UpdateSetting((int)SettingItem.SmsPurchaseDays, ((int)ScheduleDays.Today).ToString(), point, Admin);
            settings.UpdateSetting((int)SettingItem.SmsEnabled, "1", point, Admin);
            // Polls once a second, at most 180 times, until the server records today as its SMS
            // run date. A timeout leaves the loop silently, and the Single below then fails
            // because no contact exists.
            for (var i = 0; i < 180 && configuration.GetSettings(point).SmsExecutionDate != Today; i++)
                Thread.Sleep(1000);

            var history = Events.GetPurchaseHistory(id);
            var sms = history.Events.OfType<Contact>().Single();
            // The placeholders in DefaultNote are expected to resolve to the full contract number
            // and to the preliminary subtype's label.
            Assert.Equal(new object[] { ids[3], true, $"Umowa {history.Purchase.ContractNo.ToFullString()} (przedwstępna): dziś mija termin" },
                new object[] { sms.IdSchema, sms.Auto, sms.RegDescription });
        }
    }
}
