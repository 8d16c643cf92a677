/*
 * Gives the pawnshop tests their shared helpers and tests the loan jobs of IEventsService with the
 * objects the client's loan dialogs build. Helpers create a point per test, then numbered loans,
 * purchases, payments, takeovers (alienations) and sales. Stamp sets every event's point, user and
 * date, and numbers come from the point's yearly series, so a new point starts each series at 1. A
 * loan carries two pledges valued 600 and 500 and a purchase one thing of 800; the sums in the
 * assertions follow from these figures. The tests cover saving, payments and their statuses,
 * prolongation, charges, SMS contacts, takeover and sale settlement, register filters, event
 * deletion and accounting states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Store;
using Xunit;

namespace Pawnshop.Tests.Server
{
    /// <summary>
    /// What the pawnshop job tests share: a point of their own for each test (the tests share the
    /// server's database), and loans, purchases, store receipts and sales built as the client's
    /// dialogs build them.
    /// </summary>
    public abstract class PawnshopTests
    {
        protected const string Admin = "ADM";
        /// <summary>
        /// Read once when the class is first used; all dates in the tests are set from it.
        /// </summary>
        protected static readonly DateTime Today = DateTime.Today;
        protected readonly ServerFixture Server;

        protected PawnshopTests(ServerFixture server)
        {
            Server = server;
        }

        /// <summary>
        /// Both services are looked up on the server each time they are read.
        /// </summary>
        protected IEventsService Events => Server.Get<IEventsService>();
        protected IStoreService Store => Server.Get<IStoreService>();
        /// <summary>
        /// A new empty list on each read, passed where a call takes attached documents.
        /// </summary>
        protected static List<Document> NoDocuments => new List<Document>();

        protected int AddPoint()
        {
            var companies = Server.Get<ICompanyService>();
            var main = companies.GetCompany(false);
            // Id 0 means the main company is unsaved. It is saved once, and the point is added
            // under it with a random symbol.
            if (main.Id == 0)
            {
                main.Name = "Lombard";
                main.Id = companies.UpdateCompany(main, 0, Admin);
            }
            var point = main.NewPoint();
            point.Symbol = "P" + Guid.NewGuid().ToString("N").Substring(0, 8);
            return companies.UpdateCompany(point, main.Id, Admin);
        }

        /// <summary>The next number of a series as the client takes it: its digits, with the prefix.</summary>
        protected static Number Numbered(Number next, string prefix) => new Number(next.ToShortString(), prefix);

        /// <summary>
        /// A random six-hex suffix keeps names apart in the shared database. The phone is the one
        /// the SMS contact test expects.
        /// </summary>
        protected static Customer NewCustomer() => new Customer
        {
            Name = "Nowak " + Guid.NewGuid().ToString("N").Substring(0, 6), Phone = "600100200", SmsConsent = true,
            Address = new Address { City = "Kraków", Street = "Długa", Number = "1" }
        };

        /// <summary>A thing of the goods store; outside a loan it is bought or taken in at its value.</summary>
        protected static void AddThing(Contract contract, string description, decimal value, int status) => contract.Things.Add(contract.NewThing(description, null, 0,
            ThingType.Used, 1, Unit.Piece, value, contract is Loan ? (decimal?)null : value, null, null, status, null, null, null, null, null, null, 1, null, 23, null, null));

        protected static T Stamp<T>(T item, int point) where T : Event
        {
            // Sets the point, user and date on any event and returns the same object, so it can
            // wrap an initializer inline.
            item.IdCompany = point;
            item.UserSymbol = Admin;
            item.Date = Today;
            return item;
        }

        /// <summary>
        /// Amount is paid out, hence Balance -amount, and the loan falls due in 30 days. A given
        /// number replaces the next one of the "P" series, which lets a test reuse an existing
        /// number. The two pledges are valued 600 and 500.
        /// </summary>
        protected Loan NewLoan(int point, decimal amount = 1000, Number number = null)
        {
            var loan = Stamp(new Loan
            {
                ContractNo = number ?? Numbered(Events.GetNextLoanNumber(Today, NumberingType.Yearly, "P", point), "P"), Customer = NewCustomer(),
                Type = LoanType.Pawns, Status = ContractStatus.Active, StatusDate = Today, Amount = amount,
                DueDate = Today.AddDays(30), StartDueDate = Today.AddDays(30), InterestRate = 0.1m, Interest = 30,
                Balance = -amount, RegDescription = "Wyd. pożyczki"
            }, point);
            AddThing(loan, "Pierścionek złoty", 600, ThingStatus.Pledged);
            AddThing(loan, "Łańcuszek złoty", 500, ThingStatus.Pledged);
            return loan;
        }

        /// <summary>
        /// Saves the loan and reloads it through its history, so Ids, barcodes and the customer's
        /// Id are filled.
        /// </summary>
        protected LoanHistory AddLoan(int point, decimal amount = 1000) => Events.GetLoanHistory(Events.SaveContract(NewLoan(point, amount), NoDocuments, null));

        /// <summary>A purchase with redemption in the days given, of a new customer or of the one given.</summary>
        protected Purchase AddPurchase(int point, int days = 14, Customer customer = null)
        {
            // days may be negative to make the redemption date lie in the past. IdCustomer stays 0
            // for a new customer. The 800 paid out is matched by one stored thing valued 800.
            var purchase = Stamp(new Purchase
            {
                ContractNo = Numbered(Events.GetNextPurchaseNumber(Today, NumberingType.Yearly, "S", point), "S"), Customer = customer ?? NewCustomer(), IdCustomer = customer?.Id ?? 0,
                Type = Purchase.REDEMPTION, Status = ContractStatus.Current, StatusDate = Today, Amount = 800, ThingsValue = 800,
                StartRedemptionDate = Today.AddDays(days), RedemptionDate = Today.AddDays(days), RedemptionProfit = 80, Balance = -800,
                RegDescription = "Skup towaru"
            }, point);
            AddThing(purchase, "Zegarek", 800, ThingStatus.Stored);
            return Events.GetPurchaseHistory(Events.SaveContract(purchase, NoDocuments, null)).Purchase;
        }

        /// <summary>
        /// Limits a query to one point.
        /// </summary>
        protected static List<ICriterion> Of(int point) => new List<ICriterion> { Expression.Eq("IdCompany", point) };

        /// <summary>
        /// Pays amount of the principal plus 10 of interest, so Balance, the cash taken in, is
        /// amount + 10. The number comes from the "KP" series of the loan's point.
        /// </summary>
        protected Payment NewPayment(Loan loan, decimal amount, int scheme) => Stamp(new Payment
        {
            IdContract = loan.Id, IdSchema = scheme, PaymentDate = Today, PaymentForm = PaymentForm.CASH, Loan = amount, InterestNet = 10,
            PaymentNo = Numbered(Events.GetNextPaymentNumber(Today, NumberingType.Yearly, "KP", loan.IdCompany), "KP"), Balance = amount + 10,
            RegDescription = "Spł. pożyczki"
        }, loan.IdCompany);

        protected LoanHistory Alienate(Loan loan)
        {
            // Each pledge is taken over at 100 below its estimated value: 600 becomes 500 and 500
            // becomes 400, 900 in all.
            var alienation = Stamp(new Alienation { IdContract = loan.Id, RegDescription = "Przewłaszczenie" }, loan.IdCompany);
            foreach (var thing in loan.Things)
            {
                thing.AlienationValue = thing.EstimatedValue - 100;
                alienation.Things.Add(thing);
            }
            Events.AddAlienations(alienation, NoDocuments, null);
            return Events.GetLoanHistory(loan.Id);
        }

        /// <summary>
        /// A sale of the things at the price each (an invoice to the customer, or a receipt
        /// without one), paid in cash, as the sale dialog saves it.
        /// </summary>
        protected int Sell(IList<Thing> things, decimal price, Customer customer = null, bool redemption = false)
        {
            // The point comes from the first thing's contract, so things must be non-empty.
            var point = things[0].Contract.IdCompany;
            var cash = Server.Get<IConfigurationService>().GetPaymentForms().First(x => x.Type == PaymentForm.CASH);
            var invoice = new Invoice
            {
                IdCompany = point, UserSymbol = Admin, Date = Today, PaymentDate = Today, DocType = customer == null ? 1 : 0, Customer = customer,
                InvoiceNo = Numbered(Store.GetNextInvoiceNo(Today, NumberingType.Yearly, customer == null ? "PA" : "FV", point), customer == null ? "PA" : "FV"),
                PaymentForm = cash.Type, PaymentFormId = cash.Id, Settled = cash.Settle, Redemption = redemption
            };
            foreach (var thing in things)
            {
                thing.Status = ThingStatus.Sold;
                // VAT at 23% is taken from within the gross price, e.g. 800 * 23 / 123 = 149.59
                // after rounding. Each thing's status is set to Sold before the sale is added.
                invoice.Sales.Add(Stamp(new Sale(invoice) { IdContract = thing.Contract.Id, Thing = thing, ContractNo = thing.Contract.ContractNo,
                    Amount = price, VatRate = 23, Vat = Math.Round(price * 23 / 123, 2), Balance = price, RegDescription = "Sprz. towaru" }, point));
                // The totals are summed from the same rounded figures as the lines.
                invoice.Total += price;
                invoice.TotalVat += Math.Round(price * 23 / 123, 2);
            }
            return Store.SaveInvoice(invoice, NoDocuments, null, redemption, false);
        }

        /// <summary>
        /// The current quantity of a thing, read by its Id.
        /// </summary>
        protected decimal? InStore(int idThing) => Store.GetThing(idThing, true).CurrentQuantity;

        /// <summary>The reason a service refused the call with (the inner message of a wrapped one).</summary>
        protected static string Refusal(Action call)
        {
            // ThrowsAny accepts any exception type. The message of the inner exception is
            // preferred because the service's refusal may arrive wrapped.
            var exception = Assert.ThrowsAny<Exception>(call);
            return (exception.InnerException ?? exception).Message;
        }
    }

    /// <summary>
    /// The loan jobs through IEventsService on PostgreSQL, with the objects the client's loan
    /// dialogs send.
    /// </summary>
    [Collection("Server")]
    public class LoanTests : PawnshopTests
    {
        public LoanTests(ServerFixture server) : base(server)
        {
        }

        [Fact]
        public void ANewLoanWithTwoThingsIsSavedWithItsCustomerAndBarcodes()
        {
            var point = AddPoint();
            var loan = AddLoan(point).Loan;

            Assert.Equal(loan.Id, Events.GetContractId(loan.ContractNo, point));
            Assert.Equal(loan.ContractNo.RawNumber, Events.GetContractNumber(loan.Id).RawNumber);
            Assert.Equal("Kraków", loan.Customer.Address.City);
            // The loan ties the customer, so the customer cannot be deleted.
            Assert.False(Server.Get<ICustomerService>().CanDeleteCustomer(loan.IdCustomer));
            Assert.Equal(new[] { "Pierścionek złoty", "Łańcuszek złoty" }, loan.Things.Select(x => x.Description));
            // The barcode is the point in three digits followed by the thing's Id in nine, e.g.
            // point 7 and thing 42 give "007000000042".
            Assert.All(loan.Things, x => Assert.Equal($"{point:000}{x.Id:000000000}", x.Barcode));
            // A newly saved thing is its own origin thing.
            Assert.All(loan.Things, x => Assert.Equal(x.Id, x.IdOriginThing));
            // Nothing is paid yet, so the amount to pay equals the loan's 1000.
            Assert.Equal(1000, Events.GetLoanHistory(loan.Id).State.Amount.ToPay);
        }

        [Fact]
        public void APaymentIsNumberedAndLowersTheAmountDue()
        {
            var point = AddPoint();
            var loan = AddLoan(point).Loan;
            var payment = NewPayment(loan, 300, Payment.PartialPaymentAndAgreement);

            Events.AddPayment(payment, null, ContractStatus.Active, null, NoDocuments, null);

            Assert.True(Events.ExistPaymentNo(payment.PaymentNo, point));
            var history = Events.GetLoanHistory(loan.Id);
            Assert.Equal(payment.PaymentNo.RawNumber, history.Events.OfType<Payment>().Single().PaymentNo.RawNumber);
            // 1000 - 300 paid on the principal leaves 700 to pay.
            Assert.Equal(700, history.State.Amount.ToPay);
            Assert.Equal(300, Events.GetPaymentsSummary(Of(point)).Loan);
        }

        [Fact]
        public void APaymentLeavesTheStatusItIsGivenAndAFullOneReturnsThePledges()
        {
            var point = AddPoint();
            var loan = AddLoan(point).Loan;
            Events.AddPayment(NewPayment(loan, 300, Payment.PartialPaymentAndAgreement), null, ContractStatus.Active, null, NoDocuments, null);
            var partial = Events.GetLoanHistory(loan.Id).Loan;
            // A partial payment keeps the Active status it was passed, and the pledges stay
            // Pledged.
            Assert.Equal(ContractStatus.Active, partial.Status);
            Assert.All(partial.Things, x => Assert.Equal(ThingStatus.Pledged, x.Status));

            // Marks the loan with 2 so the check below can show that the total payment resets the
            // mark to 0.
            Events.MarkContract(loan.Id, 2);
            Events.AddPayment(NewPayment(loan, 700, Payment.TotalPaymentAndPawnsReturn), null, ContractStatus.Archived, null, NoDocuments, null);
            var paid = Events.GetLoanHistory(loan.Id).Loan;
            Assert.Equal(new[] { ContractStatus.Archived, 0 }, new[] { paid.Status, paid.Mark });
            Assert.Equal(Today, paid.StatusDate);
            // The total payment archives the loan as of today and returns every pledge.
            Assert.All(paid.Things, x => Assert.Equal(ThingStatus.Returned, x.Status));
        }

        [Fact]
        public void AProlongationWithAPaymentMovesTheDueDate()
        {
            var point = AddPoint();
            var loan = AddLoan(point).Loan;
            // A prolongation to 60 days, saved with a payment of 0 on the principal.
            var prolongate = Stamp(new Prolongate { IdContract = loan.Id, IdSchema = Prolongate.PROLONGATE_WITH_PAYMENT, DueDate = Today.AddDays(60), Amount = 1000, RegDescription = "Prolongata" }, point);

            Events.AddPayment(NewPayment(loan, 0, Payment.PartialPaymentAndProlongation), prolongate, ContractStatus.Active, null, NoDocuments, null);

            var history = Events.GetLoanHistory(loan.Id);
            Assert.Equal(Today.AddDays(60), history.Loan.DueDate);
            // StartDueDate keeps the first term of 30 days while DueDate moves to 60.
            Assert.Equal(Today.AddDays(30), history.Loan.StartDueDate);
            Assert.Equal(history.Events.OfType<Payment>().Single().Id, history.Events.OfType<Prolongate>().Single().IdRelatedPayment);
            // The prolongation points to the payment saved with it, and it is the loan's last
            // event.
            Assert.IsType<Prolongate>(Events.GetLastContractEvent(loan.Id));
        }

        [Fact]
        public void AChargeIsNumberedAndRecordsTheOverdueDays()
        {
            var point = AddPoint();
            var loan = AddLoan(point).Loan;
            // The point is new, so this is the first number of its "OP" series.
            var number = Numbered(Events.GetNextChargesNumber(Today, NumberingType.Yearly, "OP", point), "OP");

            Events.AddCharge(Stamp(new Charge { IdContract = loan.Id, DocumentNo = number, ChargeAmount = 25, OverdueDate = Today, OverdueDays = 14, OverdueLoan = 1000, RegDescription = "Opłaty inne" }, point), NoDocuments, null);

            Assert.True(Events.ExistChargeNo(number, point));
            // Saving the charge advances the series, so the next number is "2/" followed by the
            // year.
            Assert.Equal("2/" + Today.Year, Events.GetNextChargesNumber(Today, NumberingType.Yearly, "OP", point).ToShortString());
            var history = Events.GetLoanHistory(loan.Id);
            // The loan takes the charge's 14 overdue days as LastMonitDays.
            Assert.Equal(14, history.Loan.LastMonitDays);
            Assert.Equal(25, history.Events.OfType<Charge>().Single().ChargeAmount);
        }

        [Fact]
        public void AContactWithAnSmsIsSavedWithTheSmsQueuedForTheNextTry()
        {
            var point = AddPoint();
            var settings = Server.Get<ISettingsService>();
            // Configures the point's SMS gateway settings, so saving the contact tries to send the
            // message.
            settings.UpdateSetting((int)SettingItem.SmsGateway, "0", point, Admin);
            settings.UpdateSetting((int)SettingItem.SmsParameter1, "lombard", point, Admin);
            settings.UpdateSetting((int)SettingItem.SmsParameter2, "0123456789abcdef", point, Admin);
            var loan = AddLoan(point).Loan;
            var contact = Stamp(new Contact { IdContract = loan.Id, Type = ContactType.Sms, RegDescription = "Termin spłaty mija jutro", SmsInfo = new SmsInfo { Status = SmsStatus.Queued, StatusDate = DateTime.Now, PhoneNo = loan.Customer.Phone } }, point);

            // Nothing answers at the SMS service's address, so the first try fails and the message
            // stays queued with one try less.
            Events.AddContact(contact, NoDocuments, null);

            var saved = Events.GetLoanHistory(loan.Id).Events.OfType<Contact>().Single();
            Assert.Equal("Termin spłaty mija jutro", saved.RegDescription);
            Assert.Equal("600100200", saved.SmsInfo.PhoneNo);
            Assert.Equal(SmsStatus.Queued, saved.SmsInfo.Status);
            // Attempts counts the one failed try, and the status stays Queued.
            Assert.Equal(1, saved.SmsInfo.Attempts);
        }

        [Fact]
        public void AnAlienationTakesThePledgesOverAtTheirTakeoverValue()
        {
            var point = AddPoint();
            var loan = Alienate(AddLoan(point).Loan).Loan;

            // A taken-over loan has status Saled, and each pledge is Alienated and linked to the
            // alienation's Id.
            Assert.Equal(ContractStatus.Saled, loan.Status);
            var alienation = Events.GetLoanHistory(loan.Id).Events.OfType<Alienation>().Single();
            Assert.All(loan.Things, x => Assert.Equal(ThingStatus.Alienated, x.Status));
            Assert.All(loan.Things, x => Assert.Equal(alienation.Id, x.IdAlienation));
            // The takeover values are 600 - 100 and 500 - 100.
            Assert.Equal(new decimal?[] { 500, 400 }, loan.Things.Select(x => x.AlienationValue));
            // A payment on a taken-over loan is refused with the service's message.
            Assert.Equal("Umowa została przejęta", Refusal(() => Events.AddPayment(NewPayment(loan, 10, Payment.TotalPayment), null, ContractStatus.Archived, null, NoDocuments, null)));
        }

        [Fact]
        public void TheRegisterFindsTheLoansTakenOverOrDissolvedInThePeriod()
        {
            var point = AddPoint();
            var taken = Alienate(AddLoan(point).Loan).Loan;
            var dissolved = AddLoan(point).Loan;
            // A payment of 0 with CancelConract dissolves the second loan, and the third loan,
            // left current, must not be found.
            Events.AddPayment(NewPayment(dissolved, 0, Payment.CancelConract), null, ContractStatus.Canceled, null, NoDocuments, null);
            AddLoan(point);

            // The criteria of the loans filter's periods 2 and 3 (LoansFilterModel) for today, as
            // the list and the printed register take them.
            foreach (var (date, loan) in new[] { ("AlienationDate", taken), ("StatusDate", dissolved) })
            {
                var filter = Of(point);
                if (date == "StatusDate")
                    filter.Add(Expression.Eq("Status", 6));
                filter.Add(Expression.Ge(date, Today));
                // Each period covers today only, from midnight to the next midnight, end excluded.
                filter.Add(Expression.Lt(date, Today.AddDays(1)));
                var loader = Events.GetDataLoader(typeof(LoanView));
                loader.SetFilter(filter);

                Assert.Equal(new[] { loan.Id }, loader.GetDataItems<LoanView>().Select(x => x.Id));
                // The printed register's summary for the same filter has one row.
                Assert.Equal(1, Events.GetLoansPrintSummary(filter).Count);
            }
        }

        [Fact]
        public void TheSurplusFromTheSaleOfThePledgesIsRefundedAndSettlesTheLoan()
        {
            var point = AddPoint();
            var loan = Alienate(AddLoan(point).Loan).Loan;
            // Both pledges are sold for 800 each on an invoice to a new customer, 1600 in all,
            // which makes the loan Sold.
            Sell(loan.Things, 800, NewCustomer());
            Assert.Equal(ContractStatus.Sold, Events.GetLoanHistory(loan.Id).Loan.Status);
            var number = Numbered(Events.GetNextRefundNumber(Today, NumberingType.Yearly, "KW", point), "KW");
            // The figures add up as Sale 1600 - LoanArrears 1030 = Surplus 570, less SurplusFee 20
            // = Amount 550, paid out in cash, hence Balance -550.
            var refund = Stamp(new Refund { IdContract = loan.Id, RefundNo = number, PaymentForm = PaymentForm.CASH, Amount = 550, Surplus = 570, SurplusFee = 20, Sale = 1600, LoanArrears = 1030, Balance = -550, RegDescription = "Zwr. nadwyżki" }, point);

            Events.AddSaleSettlement(loan.Id, null, refund, ContractStatus.Settled, NoDocuments, null, Admin);

            Assert.True(Events.ExistRefundNo(number, point));
            var history = Events.GetLoanHistory(loan.Id);
            Assert.Equal(ContractStatus.Settled, history.Loan.Status);
            Assert.Equal(550, history.Events.OfType<Refund>().Single().Amount);
            Assert.Equal(550, Events.GetRefundSummary(Of(point)).Refund);

            // The loans register (LoansViewModel) refuses payments, charges and a takeover at the
            // statuses it names, as the details screen refuses 4, 11 and 10.
            var register = Events.GetDataLoader(typeof(LoanView));
            register.SetFilter(Of(point));
            // The settled loan's status, as the register reads it, must be one of the three
            // listed.
            Assert.Contains(register.GetDataItems<LoanView>().Single().Status, new[] { ContractStatus.Alienated, ContractStatus.Confiscated, ContractStatus.Loss });
        }

        [Fact]
        public void ALoanAndAPurchasePastTheirTermAreOverdueInTheRegistersAndAmongTheCustomersOtherContracts()
        {
            var point = AddPoint();
            var overdue = NewLoan(point);
            // Due yesterday, so the loan is overdue as soon as it is saved.
            overdue.DueDate = overdue.StartDueDate = Today.AddDays(-1);
            var loan = Events.GetLoanHistory(Events.SaveContract(overdue, NoDocuments, null)).Loan;
            // A purchase whose redemption date was yesterday.
            AddPurchase(point, -1);
            var current = NewLoan(point);
            current.Customer = loan.Customer;
            current.IdCustomer = loan.IdCustomer;
            // A second, current loan of the same customer, whose Id is passed below as the
            // contract being viewed.
            var other = Events.SaveContract(current, NoDocuments, null);

            // "Zaległe" of the loans and purchases registers and of the customer's contracts.
            foreach (var view in new[] { typeof(LoanView), typeof(PurchaseView), typeof(LoanPrintView), typeof(PurchasePrintView) })
            {
                var loader = Events.GetDataLoader(view);
                // Each view must count one overdue contract at the point: the loan views only the
                // overdue loan and not the current one, the purchase views the overdue purchase.
                loader.SetFilter(Of(point).Concat(new[] { Expression.Eq("Status", ContractStatus.Overdue) }).ToList());
                Assert.Equal(1, loader.GetDataCount());
            }

            // The details screen of the current loan tells of the customer's other, overdue loan.
            var info = Events.GetContractInfo(point, loan.IdCustomer, other);
            // The customer's other contracts at the point, leaving out the viewed one, are one
            // overdue and none current.
            Assert.Equal(new[] { 1, 0 }, new[] { info.OverdueContractCount, info.CurrentContractCount });
        }

        [Fact]
        public void TheCustomersOtherContractsAreHisLoansAndPurchasesAtThePointFoundByTheirThings()
        {
            var point = AddPoint();
            var loan = AddLoan(point).Loan;
            var purchase = AddPurchase(point, customer: loan.Customer);
            AddPurchase(point);

            // The criteria of the "Inne umowy klienta..." dialog's pages (LoanListFilterViewModel on
            // the point filter) for the customer, the purchases' searched for a thing.
            var filter = new List<ICriterion> { Expression.Eq("IdPawnshop", point), Expression.Eq("IdCustomer", loan.IdCustomer) };
            var loans = Events.GetContractPrintViewLoader(ContractType.Loan);
            loans.SetFilter(filter);
            // Rows with Id 0 are left out, leaving the customer's one loan.
            Assert.Equal(new[] { loan.Id }, loans.GetDataItems<LoanPrintView>().Where(x => x.Id != 0).Select(x => x.Id));
            var purchases = Events.GetContractPrintViewLoader(ContractType.Purchase);
            // Either a thing's description matches the searched word or the contract number is
            // like the text parsed as a number. The second purchase also holds a "Zegarek", but it
            // belongs to another customer and is excluded.
            purchases.SetFilter(filter.Concat(new[] { Expression.Or(Expression.MultiLike("Pawns", "zegarek"), Expression.Like("ContractNo", Number.Parse("zegarek", out _))) }).ToList());
            Assert.Equal(new[] { purchase.Id }, purchases.GetDataItems<PurchasePrintView>().Where(x => x.Id != 0).Select(x => x.Id));
        }

        [Fact]
        public void DeletingTheLastEventOfALoanRestoresItsState()
        {
            var point = AddPoint();
            var loan = AddLoan(point).Loan;
            var prolongate = Stamp(new Prolongate { IdContract = loan.Id, IdSchema = Prolongate.PROLONGATE_WITH_PAYMENT, DueDate = Today.AddDays(60), RegDescription = "Prolongata" }, point);
            // A prolongation with its payment, then a takeover, so the takeover is the last event.
            Events.AddPayment(NewPayment(loan, 0, Payment.PartialPaymentAndProlongation), prolongate, ContractStatus.Active, null, NoDocuments, null);
            Alienate(Events.GetLoanHistory(loan.Id).Loan);

            // Deleting the takeover makes the loan Active again and its pledges Pledged, with
            // their takeover value and link cleared.
            Events.DeleteContractEvent(Events.GetLastContractEvent(loan.Id).Id, Admin);
            var restored = Events.GetLoanHistory(loan.Id).Loan;
            Assert.Equal(ContractStatus.Active, restored.Status);
            Assert.All(restored.Things, x => Assert.Equal(ThingStatus.Pledged, x.Status));
            Assert.All(restored.Things, x => Assert.Null(x.AlienationValue));
            Assert.All(restored.Things, x => Assert.Null(x.IdAlienation));

            // The prolongation goes together with the payment made with it.
            Events.DeleteContractEvent(Events.GetLastContractEvent(loan.Id).Id, Admin);
            var history = Events.GetLoanHistory(loan.Id);
            Assert.Equal(Today.AddDays(30), history.Loan.DueDate);
            // After the second deletion only the loan's own event is left, and the due date is
            // back at 30 days.
            Assert.Equal(new[] { loan.Id }, history.Events.Select(x => x.Id));
        }

        [Fact]
        public void ContractAndPaymentNumbersAreUniqueWithinAPointOnly()
        {
            var point = AddPoint();
            var loan = AddLoan(point).Loan;
            var payment = NewPayment(loan, 100, Payment.PartialPaymentAndAgreement);
            Events.AddPayment(payment, null, ContractStatus.Active, null, NoDocuments, null);

            Assert.True(Events.Exist(loan.ContractNo, point));
            Assert.True(Events.ExistPaymentNo(payment.PaymentNo, point));
            // One loan at the new point makes "2/" followed by the year the next loan number.
            Assert.Equal("2/" + Today.Year, Events.GetNextLoanNumber(Today, NumberingType.Yearly, "P", point).ToShortString());
            // A second loan or a second payment with a number already used at the point is
            // refused.
            Assert.EndsWith("już istnieje", Refusal(() => Events.SaveContract(NewLoan(point, 500, loan.ContractNo), NoDocuments, null)));
            Assert.EndsWith("już istnieje", Refusal(() => Events.AddPayment(payment, null, ContractStatus.Active, null, NoDocuments, null)));

            var other = AddPoint();
            Assert.False(Events.Exist(loan.ContractNo, other));
            Assert.False(Events.ExistPaymentNo(payment.PaymentNo, other));
            // At another point the same numbers are free, and that point's first loan gets the
            // same raw number.
            Assert.Equal(loan.ContractNo.RawNumber, AddLoan(other).Loan.ContractNo.RawNumber);
        }

        [Fact]
        public void ALoansTaskIsFoundByTheContractNumberTypedInTheScheduleScreensFilter()
        {
            var point = AddPoint();
            var loan = NewLoan(point);
            // Saves the loan together with a task due in three days, linked to the saved contract.
            var id = Events.SaveContract(loan, NoDocuments, new Schedule { IdCompany = point, Date = DateTime.Now, ActionDate = Today.AddDays(3), Description = "Telefon do klienta" });
            var loader = Server.Get<ICoreScheduleService>().GetDataLoader(typeof(ScheduleView));

            // The criteria of Core.Gui's ScheduleFilterModel for a typed number and status 3 or 1.
            var filter = Of(point).Concat(new ICriterion[] { Expression.Eq("Closed", false), Expression.Like("ContractNo", new Number(loan.ContractNo.ToShortString(), "%")) }).ToList();
            loader.SetFilter(filter.Concat(new ICriterion[] { Expression.Ge("ActionDate", Today.AddDays(1)) }).ToList());
            // The task is due in three days, so it matches from tomorrow on and is found with the
            // loan's Id.
            Assert.Equal(id, loader.GetDataItems<ScheduleView>(0, 10).Single().IdContract);
            loader.SetFilter(filter.Concat(new ICriterion[] { Expression.Lt("ActionDate", Today.AddDays(1)) }).ToList());
            // Before tomorrow the same filter finds nothing.
            Assert.Equal(0, loader.GetDataCount());
        }

        [Fact]
        public void TheAccountingStatesShowALoansPledgesAsPawnedUntilTakenOverAndAPurchaseByItsType()
        {
            var point = AddPoint();
            var loan = AddLoan(point).Loan;
            var purchase = AddPurchase(point);
            // The criteria of the accounting reports' states on a day (AccountingViewModel.State).
            Func<DateTime, ICriterion[], List<ICriterion>> state = (day, conditions) => new List<ICriterion>
            {
                Expression.In("IdCompany", new[] { point }), Expression.Lt("InDate", day.Date.AddDays(1)),
                Expression.Or(Expression.IsNull("OutDate"), Expression.Lt("OutDate", day.Date.AddDays(1))), Expression.Not(Expression.Eq("Status", ThingStatus.Returned))
            }.Concat(conditions).ToList();
            // Pawn loans not taken over by the day.
            Func<DateTime, ICriterion[]> pawned = day => new ICriterion[] { Expression.Eq("ContractType", (int)ContractType.Loan), Expression.Eq("LoanType", (int)LoanType.Pawns),
                Expression.Or(Expression.IsNull("AlienationDate"), Expression.Gt("AlienationDate", day)) };
            // Loans taken over on or before the day.
            Func<DateTime, ICriterion[]> takenOver = day => new ICriterion[] { Expression.Eq("ContractType", (int)ContractType.Loan), Expression.Le("AlienationDate", day) };

            var now = DateTime.Now;
            var inventory = Events.GetLoanInventoryView(now, state(now, pawned(now)));
            // The loan's row followed by a row with ContractId 0, whose Amount 1100 matches the
            // pledges' 600 + 500.
            Assert.Equal(new[] { loan.Id, 0 }, inventory.Select(x => x.ContractId));
            Assert.Equal(1100, inventory.Last().Amount);
            // The purchase appears under its redemption type and not under the standard type.
            Assert.Equal(new[] { purchase.Id, 0 }, Events.GetPurchaseInventoryView(now, state(now, new ICriterion[] { Expression.Eq("ContractType", (int)ContractType.Purchase), Expression.Eq("PurchaseType", Purchase.REDEMPTION) })).Select(x => x.ContractId));
            Assert.Empty(Events.GetPurchaseInventoryView(now, state(now, new ICriterion[] { Expression.Eq("ContractType", (int)ContractType.Purchase), Expression.Eq("PurchaseType", Purchase.STANDARD) })));

            Alienate(loan);
            now = DateTime.Now;
            // After the takeover the pledges no longer count as pawned. The taken-over state's
            // closing row shows 500 + 400 = 900.
            Assert.Empty(Events.GetLoanInventoryView(now, state(now, pawned(now))));
            Assert.Equal(900, Events.GetLoanInventoryView(now, state(now, takenOver(now))).Last().AlienationAmount);
            // The store inventory of the taken-over things, sorted by contract number, returns
            // three rows.
            Assert.Equal(3, Store.GetInventoryView(now, state(now, takenOver(now)), new List<Order> { Order.Asc("ContractNo") }, true).Count);
        }
    }
}
