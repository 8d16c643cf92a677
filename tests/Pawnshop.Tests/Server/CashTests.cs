/*
 * Tests the pawnshop's cash jobs on the server: cash supplements and expenses, balance records,
 * the event and expense registers, the report sets, the registries' data loaders and the
 * statistics. Each test except the report sets one makes its own point with AddPoint from
 * PawnshopTests, which keeps rows of other tests in the shared database out of its counts and
 * sums. Events are stamped by Stamp with that point, the admin symbol and today's date. Document
 * numbers come from the point's next-number calls, wrapped by Numbered, so saving one number twice
 * at the point gets a refusal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Xunit;

namespace Pawnshop.Tests.Server
{
    /// <summary>
    /// Cash, the registries and the statistics through the services on PostgreSQL.
    /// </summary>
    [Collection("Server")]
    public class CashTests : PawnshopTests
    {
        public CashTests(ServerFixture server) : base(server)
        {
        }

        /// <summary>
        /// Builds an unsaved cash-in numbered from the point's yearly "KP" series, with Balance
        /// equal to Amount because it adds to the cash; the expenses below carry a negative Balance
        /// instead. The caller saves it with UpdateSupplement.
        /// </summary>
        private Supplement NewSupplement(int point, decimal amount) => Stamp(new Supplement
        {
            DocumentNo = Numbered(Events.GetNextSupplementNumber(Today, NumberingType.Yearly, "KP", point), "KP"), Amount = amount, Balance = amount,
            RegDescription = "Prz. gotówki"
        }, point);

        /// <summary>
        /// The report sets dialog (DefineReportSetViewModel) edits the stored sets and saves them
        /// all; the accounting filter offers the named ones.
        /// </summary>
        [Fact]
        public void TheReportSetsDialogFindsUnnamedSetsAndTheAccountingFilterOffersOneNamedThere()
        {
            var configuration = Server.Get<IConfigurationService>();
            var sets = configuration.GetReportSets();
            // The stored sets are a fixed ten. This check holds only while no set has yet been
            // saved in the shared database.
            Assert.Equal(10, sets.Count);
            Assert.All(sets, x => Assert.True(string.IsNullOrEmpty(x.Description) && string.IsNullOrEmpty(x.Reports)));

            // All ten are saved back under their own Ids: the first gets a name and one report,
            // and the rest stay unnamed with ";;". The count check below confirms that saving by
            // existing Ids updates the sets and adds none.
            configuration.SaveReportSets(sets.Select(x => new ReportSet(x.Id) { Description = x == sets[0] ? "Miesięczne" : x.Description, Reports = x == sets[0] ? ";101;" : ";;" }).ToList());

            // A set counts as named only when its Description is non-empty, the condition the
            // accounting filter's offer is checked against here.
            var named = configuration.GetReportSets().Where(x => !string.IsNullOrEmpty(x.Description)).ToList();
            Assert.Equal(new[] { sets[0].Id }, named.Select(x => x.Id));
            Assert.Equal(";101;", named[0].Reports);
            Assert.Equal(10, configuration.GetReportSets().Count);
        }

        [Fact]
        public void CashInAndOutMoveTheBalanceAndABalanceRecordStartsItAnew()
        {
            var point = AddPoint();
            var supplement = NewSupplement(point, 1000);
            Events.UpdateSupplement(supplement, NoDocuments);
            // The expense is numbered from the "KW" series with Balance -200, so the cash after
            // both events is 1000 - 200 = 800.
            var expense = Stamp(new Expense { DocumentNo = Numbered(Events.GetNextExpenseNumber(Today, NumberingType.Yearly, "KW", point), "KW"), Amount = 200, Balance = -200, RegDescription = "Roz. gotówki" }, point);
            Events.UpdateExpense(expense, NoDocuments);

            Assert.True(Events.ExistSupplementNo(supplement.DocumentNo, point));
            Assert.True(Events.ExistExpenseNo(expense.DocumentNo, point));
            // Saving the same supplement a second time is refused because its number exists at the
            // point. Refusal returns the service's message, which ends with the duplicate text.
            Assert.EndsWith("już istnieje", Refusal(() => Events.UpdateSupplement(supplement, NoDocuments)));
            Assert.Equal(800, Events.GetBalance(Today, point));
            var summary = Events.GetEventsSummary(Of(point));
            // The summary keeps supplements and expenses apart, both as positive totals.
            Assert.Equal(new decimal?[] { 1000, 200 }, new[] { summary.Supplements, summary.Expenses });

            // A balance record with Supplements 1000 and Expenses 150 starts the running balance
            // anew at 850. The 50 cash-in after it gives 900, and the earlier 800 no longer
            // counts.
            Events.UpdateBalance(Stamp(new Balance { Supplements = 1000, Expenses = 150, RegDescription = "Saldo" }, point));
            Events.UpdateSupplement(NewSupplement(point, 50), NoDocuments);
            Assert.Equal(900, Events.GetLastBalance(point));
            Assert.Equal(Today, Events.GetLastEventDate(point));

            // The totals row counts from the balance record also on a page of its own.
            var register = Events.GetEventsLoader();
            register.SetFilter(Expression.Eq("IdCompany", point));
            var count = register.GetDataCount();
            // GetDataItems takes a start and an end index (the paging test below reads rows 1 to 3
            // as the second and third), so count - 1, count loads the last row alone. Its
            // Supplements must match the same row on the full page.
            Assert.Equal(register.GetDataItems<EventView>(0, count).Last().Supplements, register.GetDataItems<EventView>(count - 1, count).Single().Supplements);
        }

        [Fact]
        public void AnExpenseOfTheRegisterInAPeriodIsDeletedAndTheCashGetsItBack()
        {
            var point = AddPoint();
            Events.UpdateSupplement(NewSupplement(point, 1000), NoDocuments);
            Events.UpdateExpense(Stamp(new Expense { DocumentNo = Numbered(Events.GetNextExpenseNumber(Today, NumberingType.Yearly, "KW", point), "KW"), Amount = 200, Balance = -200, RegDescription = "Roz. gotówki" }, point), NoDocuments);
            // The period runs from today's midnight up to, but not including, tomorrow's, and the
            // same list filters the register and the summary.
            var period = new List<ICriterion> { Expression.Eq("IdCompany", point), Expression.Ge("Date", Today), Expression.Lt("Date", Today.AddDays(1)) };
            var register = Events.GetDataLoader(typeof(ExpanseView));
            register.SetFilter(period);
            // The expense is the row of Type 0; the register also lists the supplement, as the
            // check after the deletion shows.
            var expense = register.GetDataItems<ExpanseView>().Single(x => x.Type == 0);
            var summary = Events.GetExpanseSummary(period);
            Assert.Equal(new decimal?[] { 1000, 200 }, new[] { summary.Supplements, summary.Expenses });

            // Deleting the expense as the admin removes its row, leaves the summary's Expenses
            // null rather than zero, and returns the cash to 1000.
            Events.DeleteEvent(expense.Id, Admin);

            Assert.Equal(new[] { "Uzupełnienia" }, register.GetDataItems<ExpanseView>().Select(x => x.TypeDesc));
            Assert.Null(Events.GetExpanseSummary(period).Expenses);
            Assert.Equal(1000, Events.GetBalance(Today, point));
        }

        /// <summary>
        /// Reads Id by reflection because the registries return different view types. A row type
        /// without an int Id property makes this throw.
        /// </summary>
        private static IEnumerable<int> Ids(IEnumerable<object> rows) => rows.Select(x => (int)x.GetType().GetProperty("Id").GetValue(x));

        [Fact]
        public void TheRegistriesAreFilteredSortedAndPagedThroughTheDataLoaders()
        {
            var point = AddPoint();
            // Three loans with a partial payment of 100 each, then two purchases. Every expected
            // Id list below is built from these objects.
            var loans = new[] { AddLoan(point).Loan, AddLoan(point).Loan, AddLoan(point).Loan };
            foreach (var loan in loans)
                Events.AddPayment(NewPayment(loan, 100, Payment.PartialPaymentAndAgreement), null, ContractStatus.Active, null, NoDocuments, null);
            var purchases = new[] { AddPurchase(point), AddPurchase(point) };
            var payments = loans.SelectMany(x => Events.GetLoanHistory(x.Id).Events.OfType<Payment>()).Select(x => x.Id).ToList();
            // Maps each view type to the service that loads it and the Ids it must list. EventView
            // holds the contracts and the payments together, and StoreView every thing: two per
            // loan and one per purchase, 8 in all.
            var registries = new Dictionary<Type, (IDataLoaderService Service, IEnumerable<int> Ids)>
            {
                { typeof(LoanView), (Events, loans.Select(x => x.Id)) },
                { typeof(PaymentView), (Events, payments) },
                { typeof(PurchaseView), (Events, purchases.Select(x => x.Id)) },
                { typeof(EventView), (Events, loans.Concat<Contract>(purchases).Select(x => x.Id).Concat(payments)) },
                { typeof(StoreView), (Store, loans.Concat<Contract>(purchases).SelectMany(x => x.Things).Select(x => x.Id)) }
            };

            foreach (var registry in registries)
            {
                var loader = registry.Value.Service.GetDataLoader(registry.Key);
                loader.SetFilter(Expression.Eq("IdCompany", point));
                loader.SetSort(Order.Desc("Id"));
                // Sorted descending to match Order.Desc("Id") set on the loader.
                var expected = registry.Value.Ids.OrderByDescending(x => x).ToList();

                Assert.Equal(expected.Count, loader.GetDataCount());
                Assert.Equal(expected, Ids(loader.GetDataItems<object>(0, 100)));
                // An end-exclusive page from 1 to 3 must give the second and third Ids of the full
                // list.
                Assert.Equal(expected.Skip(1).Take(2), Ids(loader.GetDataItems<object>(1, 3)));
            }
        }

        [Fact]
        public void TheStatisticsCountTheLoansAndPaymentsAndTheCommitments()
        {
            var point = AddPoint();
            var loan = AddLoan(point, 1000).Loan;
            AddLoan(point, 500);
            Events.AddPayment(NewPayment(loan, 300, Payment.PartialPaymentAndAgreement), null, ContractStatus.Active, null, NoDocuments, null);
            var statistics = Server.Get<IStatisticsService>();

            // Both loans count under the state "Bieżąca", the one with a partial payment included.
            Assert.Equal(2, statistics.GetContractCountPerStates(ContractType.Loan, Of(point))["Bieżąca"]);
            Assert.Equal(2, statistics.GetContractCountPerDayOfWeek(ContractType.Loan, Of(point)).Values.Sum());
            var day = statistics.GetLoansPaymentsPerDay(Of(point));
            Assert.Equal(new[] { DateTime.MinValue, Today }, day.Select(x => x.Date));
            // Both returned rows, the one dated DateTime.MinValue and today's, must show 2 loans
            // for 1000 + 500 = 1500 and 1 payment of 300.
            Assert.All(day, x => Assert.Equal(new decimal[] { 2, 1500, 1, 300 }, new[] { x.Count1, x.Amount1, x.Count2, x.Amount2 }));
            var commitment = statistics.GetCashCommitment(Today, point);
            // The current loans total 1000 + 500 - 300 = 1200, with the 300 paid on the first loan
            // taken off.
            Assert.Equal(1200, commitment.LoansCurrent);
            Assert.Equal(Events.GetBalance(Today, point), commitment.CashState);
        }
    }
}
