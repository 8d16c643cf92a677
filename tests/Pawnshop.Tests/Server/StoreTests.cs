/*
 * Drives purchases, store receipts (PZ), issues (RW), sales, invoices and their corrections, the
 * inventory and JPK_MAG on the shared server, and checks what each leaves in the store. Most tests
 * first make a point of their own with AddPoint and pass it into every save and every filter
 * (Of(point)), so rows from other tests sharing the database do not show up. AddReceipt puts goods
 * into the store and Issue takes one out, much as the store's dialogs do. Sell, Alienate and
 * InStore then move things and read their store count. The dictionary test works on the shared
 * store 1, so it finds its sample by a description made unique with a Guid.
 */
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Store;
using Xunit;

namespace Pawnshop.Tests.Server
{
    /// <summary>
    /// The purchase and store jobs through IEventsService and IStoreService on PostgreSQL:
    /// purchases, store receipts and issues, sales and their documents, the inventory and JPK_MAG.
    /// </summary>
    [Collection("Server")]
    public class StoreTests : PawnshopTests
    {
        public StoreTests(ServerFixture server) : base(server)
        {
        }

        /// <summary>A store receipt (PZ) of new goods worth 100 each, as the store's intake dialog saves it.</summary>
        private Internal AddReceipt(int point, params string[] things)
        {
            // Amount is 100 per thing, so two things give 200; that is the total the store summary
            // test expects. ExternalNo is what the JPK test reads back as each PZ's
            // SourceDocNumber.
            var receipt = Stamp(new Internal
            {
                ContractNo = Numbered(Events.GetNextInternalNumber(Today, NumberingType.Yearly, "PZ", point), "PZ"), Status = ContractStatus.Active,
                StatusDate = Today, IdStore = 1, DocType = 3, ExternalNo = "FV 7/" + Today.Year, Amount = 100 * things.Length, RegDescription = "Przyj. towaru"
            }, point);
            // Each description becomes one thing worth 100 with status New.
            foreach (var description in things)
                AddThing(receipt, description, 100, ThingStatus.New);
            // SaveContract returns the new id, and the contract is then read back as the server
            // stored it. The tests take the Id and Barcode of these returned things.
            return (Internal)Events.GetLastContractEvent(Events.SaveContract(receipt, NoDocuments, null));
        }

        /// <summary>An issue (RW) of a thing out of the store, as the store's issue dialog saves it.</summary>
        private int Issue(Thing thing, string policeUnit = null, int? scheme = null)
        {
            // The issue is registered at the point that holds the thing's contract.
            var point = thing.Contract.IdCompany;
            // ToPoint "Serwis" is what the JPK test expects as the RW's ToStore. PoliceUnit is
            // read back by the confiscation test, and Total matches the single item's 100.
            var receipt = new StoreReceipt
            {
                IdCompany = point, IdStore = 1, UserSymbol = Admin, Date = Today, DocType = 2, ToPoint = "Serwis", Total = 100, PoliceUnit = policeUnit,
                ReceiptNo = Numbered(Store.GetNextStoreReceiptNo(Today, NumberingType.Yearly, "RW", point), "RW")
            };
            // This changes the caller's Thing object as well, so a thing passed in a second time
            // already reads Sold.
            thing.Status = ThingStatus.Sold;
            // Each issue carries exactly one item. The optional scheme goes into IdSchema, and the
            // history filter test searches for scheme 7.
            receipt.Items.Add(Stamp(new StoreReceiptItem(receipt) { IdContract = thing.Contract.Id, Thing = thing, ContractNo = thing.Contract.ContractNo, Amount = 100, RegDescription = "Wyd. towaru", IdSchema = scheme }, point));
            // Returns the id of the saved issue, which the tests pass to GetStoreReceipt.
            return Store.SaveStoreReceipt(receipt, NoDocuments, null);
        }

        [Fact]
        public void TheGoodsAndPreciousMetalsStoresTheNoCategoryAndCashAreThereFromTheStart()
        {
            var stores = Server.Get<IConfigurationService>().GetThingStores();
            // The two lowest store ids must be the standard and the precious metals stores, in
            // that order.
            Assert.Equal(new[] { ThingStore.STANDARD, ThingStore.PRECIOUS_METALS }, stores.Where(x => x.Id <= 2).Select(x => x.Type));
            // Category 0 of the first store is the "no category" one.
            Assert.Contains(stores[0].Categories, x => x.Id == 0);
            Assert.Contains(Server.Get<IConfigurationService>().GetPaymentForms(), x => x.Type == PaymentForm.CASH);
        }

        [Fact]
        public void APurchaseIsMadeItsTermExtendedAndItIsRedeemedOnce()
        {
            var point = AddPoint();
            var purchase = AddPurchase(point);
            Assert.True(Events.IsLastPurchaseContract(purchase.ContractNo, point));

            // The purchase is extended to day 28. The assertions below expect RedemptionDate to
            // become that term while StartRedemptionDate reads day 14.
            Events.AddPurchaseEvent(null, Stamp(new RepurchaseTerm { IdContract = purchase.Id, DueDate = Today.AddDays(28), RegDescription = "Prol. odkupu" }, point), ContractStatus.Current, NoDocuments, null);
            var extended = Events.GetPurchaseHistory(purchase.Id).Purchase;
            Assert.Equal(Today.AddDays(28), extended.RedemptionDate);
            Assert.Equal(Today.AddDays(14), extended.StartRedemptionDate);

            // Selling the things back to the purchase's own customer redeems the purchase, and
            // every one of its things becomes Sold.
            Sell(extended.Things, 880, extended.Customer, true);
            var redeemed = Events.GetPurchaseHistory(purchase.Id).Purchase;
            Assert.Equal(ContractStatus.Redeemed, redeemed.Status);
            Assert.All(redeemed.Things, x => Assert.Equal(ThingStatus.Sold, x.Status));
            // A second redemption of the same purchase is refused with a message.
            Assert.Contains("została już odkupiona", Refusal(() => Sell(redeemed.Things, 880, redeemed.Customer, true)));
        }

        [Fact]
        public void AConfiscationIssuesATakenOverPledgeFromTheStore()
        {
            var point = AddPoint();
            // Once alienated, the loan's things read status Store and each counts 1 in store.
            var loan = Alienate(AddLoan(point).Loan).Loan;
            // What the loan screens look for before they open the issue.
            Assert.All(loan.Things, x => Assert.Equal(ThingStatus.Store, x.Status));
            Assert.Equal(1, InStore(loan.Things[0].Id));

            // The first thing is issued under a police unit.
            var id = Issue(loan.Things[0], "KMP Kraków");

            Assert.Equal("KMP Kraków", Store.GetStoreReceipt(id).PoliceUnit);
            Assert.Equal(loan.Things[0].Id, Store.GetStoreReceipt(id).Items.Single().Thing.Id);
            var after = Events.GetLoanHistory(loan.Id).Loan;
            Assert.Equal(ContractStatus.Sold, after.Status);
            // Issuing one pledge turns the loan Sold, while the other thing stays Alienated and
            // still counts 1 in store.
            Assert.Equal(new[] { ThingStatus.Sold, ThingStatus.Alienated }, after.Things.Select(x => x.Status));
            Assert.Equal(new decimal?[] { 0, 1 }, after.Things.Select(x => InStore(x.Id)));
        }

        [Fact]
        public void AStoreReceiptTakesGoodsInAndAnIssueTakesOneOut()
        {
            var point = AddPoint();
            var things = AddReceipt(point, "Telefon", "Laptop").Things;
            Assert.All(things, x => Assert.Equal(1, InStore(x.Id)));
            // The barcode the server gave the second thing finds that same thing.
            Assert.Equal(things[1].Id, Store.GetThingByBarcode(things[1].Barcode, true).Id);

            var id = Issue(things[0]);

            Assert.True(Store.ExistStoreReceipt(Store.GetStoreReceipt(id).ReceiptNo, point));
            Assert.Equal(ThingStatus.Sold, Store.GetCurrentThingStatus(things[0].Id));
            Assert.Equal(new decimal?[] { 0, 1 }, things.Select(x => InStore(x.Id)));
            // Issuing the same thing again is refused, because it no longer counts as in store.
            Assert.Contains("nie jest już na magazynie", Refusal(() => Issue(things[0])));
        }

        /// <summary>
        /// The criteria of the store history's filter (StoreHistoryFilterModel) for the text typed
        /// in "Towar" (a barcode), the operations, an issue scheme, the contract types, the payment
        /// form and the delivery, on what the history's screen queries.
        /// </summary>
        [Fact]
        public void TheStoreHistoryIsFilteredByBarcodeOperationSchemeContractPaymentFormAndDelivery()
        {
            var point = AddPoint();
            var goods = AddReceipt(point, "Telefon", "Laptop").Things;
            var pledge = Alienate(AddLoan(point).Loan).Loan.Things[0];
            Sell(new[] { pledge }, 900, NewCustomer());
            Sell(new[] { goods[0] }, 150);
            Issue(goods[1], null, 7);
            // Combines the point's criteria with those given and returns the matching thing ids
            // sorted, so the assertions do not depend on row order.
            int[] History(params ICriterion[] criteria)
            {
                var loader = Store.GetDataLoader(typeof(StoreHistoryView));
                loader.SetFilter(Of(point).Concat(criteria).ToList());
                return loader.GetDataItems<StoreHistoryView>().Select(x => x.IdThing).OrderBy(x => x).ToArray();
            }
            // The two sold things, the pledge for 900 and goods[0] for 150, sorted the same way as
            // History's result.
            var sold = new[] { goods[0].Id, pledge.Id }.OrderBy(x => x).ToArray();

            // The text typed as "Towar" is matched against four columns joined by OR. Only
            // goods[1]'s barcode is typed, so only goods[1] is found.
            Assert.Equal(new[] { goods[1].Id }, History(Expression.Or(Expression.MultiLike("Description", goods[1].Barcode), Expression.Or(Expression.MultiLike("MoreDescription", goods[1].Barcode),
                Expression.Or(Expression.MultiLike("Identifier", goods[1].Barcode), Expression.MultiLike("Barcode", goods[1].Barcode))))));
            // The issue has no invoice and carries scheme 7, so it is the only row found.
            Assert.Equal(new[] { goods[1].Id }, History(Expression.IsNull("IdInvoice"), Expression.Eq("IdSchema", 7)));
            // Both sales have SaleType 0, and none has SaleType 1.
            Assert.Equal(sold, History(Expression.Eq("SaleType", 0)));
            Assert.Empty(History(Expression.Eq("SaleType", 1)));
            // Only the pledge comes from a pawn loan.
            Assert.Equal(new[] { pledge.Id }, History(Expression.Eq("ContractType", (int)ContractType.Loan), Expression.Eq("ContractSubType", (int)LoanType.Pawns)));
            // Both goods came in on the Internal receipt, so both match whether later sold or
            // issued.
            Assert.Equal(goods.Select(x => x.Id), History(Expression.Eq("ContractType", (int)ContractType.Internal)));
            // Cash with personal delivery matches the two sales but not the issue.
            Assert.Equal(sold, History(Expression.Eq("PaymentForm", PaymentForm.CASH), Expression.Eq("Delivery", Invoice.DELIVERY_PERSONAL)));
            // 900 for the pledge plus 150 for goods[0] gives the 1050 cash total.
            Assert.Equal(1050, Store.GetStoreHistorySummary(Of(point).Concat(new[] { Expression.Eq("PaymentForm", PaymentForm.CASH) }).ToList()).SaleTotalValue);
        }

        [Fact]
        public void ASaleIsInvoicedAndAReceiptSaleGetsItsInvoiceLater()
        {
            var point = AddPoint();
            var things = AddReceipt(point, "Telefon", "Laptop").Things;

            // A sale to a customer yields an invoice tied to that customer, and the thing then
            // counts 0 in store.
            var invoice = Events.GetInvoice(Sell(new[] { things[0] }, 150, NewCustomer()));
            Assert.NotNull(invoice.IdCustomer);
            Assert.True(Store.ExistInvoice(invoice.InvoiceNo, false, point));
            Assert.Equal(150, Store.GetInvoiceItems(invoice.Id).Single().Sale);
            Assert.Equal(0, InStore(things[0].Id));

            // A sale without a customer yields a receipt with no IdCustomer. The next lines attach
            // a customer and an FP number to it, then save it again.
            var receipt = Events.GetInvoice(Sell(new[] { things[1] }, 200));
            Assert.Null(receipt.IdCustomer);
            receipt.RelatedDate = Today;
            receipt.RelatedInvoiceNo = Numbered(Store.GetNextInvoiceToReceiptNo(Today, NumberingType.Yearly, "FP", point), "FP");
            receipt.Customer = NewCustomer();
            Store.SaveInvoice(receipt, NoDocuments, null, false, true);

            Assert.True(Store.ExistInvoiceToReceipt(receipt.RelatedInvoiceNo, point));
            Assert.NotNull(Events.GetInvoice(receipt.Id).IdCustomer);
            // Saving the same invoice-to-receipt number a second time is refused.
            Assert.EndsWith("już istnieje", Refusal(() => Store.SaveInvoice(receipt, NoDocuments, null, false, true)));
        }

        [Fact]
        public void AnInvoiceIsCorrectedByTakingTheGoodsBack()
        {
            var point = AddPoint();
            var thing = AddReceipt(point, "Telefon").Things[0];
            var invoice = Events.GetInvoice(Sell(new[] { thing }, 150, NewCustomer()));
            var sold = invoice.Sales.Single();
            // The correction reverses the whole sale: Correction -150, and the VAT total drops by
            // the sold line's VAT.
            var correction = new Invoice
            {
                IdParent = invoice.Id, IdCompany = point, UserSymbol = Admin, Date = Today, PaymentDate = Today, DocType = 2, IdCustomer = invoice.IdCustomer,
                InvoiceNo = Numbered(Store.GetNextInvoiceNo(Today, NumberingType.Yearly, "KOR", point), "KOR"), PaymentForm = invoice.PaymentForm,
                PaymentFormId = invoice.PaymentFormId, Correction = -150, TotalVat = invoice.TotalVat - sold.Vat, CorrectionVat = -sold.Vat, CorrectionReason = "Zwrot towaru"
            };
            // The thing's sold status is reverted before it goes into the correction line.
            sold.Thing.RevertSoldStatus();
            // Quantity -1 with Turn set takes the thing back, and Balance -150 matches the
            // correction amount.
            correction.Sales.Add(Stamp(new Sale(correction) { Thing = sold.Thing, IdContract = sold.IdContract, ContractNo = sold.ContractNo, Turn = true,
                Quantity = -1, Amount = 150, Vat = -sold.Vat, VatRate = 23, Balance = -150, RegDescription = "Zwr. towaru" }, point));

            var id = Store.SaveInvoice(correction, NoDocuments, null, false, false);

            // The original invoice now finds this correction as its correcting invoice.
            Assert.Equal(id, Events.GetCorrectingInvoice(invoice.Id).Id);
            Assert.Equal(-150, Events.GetInvoice(id).Correction);
            // After the correction the thing is Stored again and counts 1 in store.
            Assert.Equal(ThingStatus.Stored, Store.GetCurrentThingStatus(thing.Id));
            Assert.Equal(1, InStore(thing.Id));
        }

        [Fact]
        public void TheInventoryListsTheGoodsStillInStoreWithATotal()
        {
            var point = AddPoint();
            var things = AddReceipt(point, "Telefon", "Laptop", "Aparat").Things;
            Sell(new[] { things[0] }, 150, NewCustomer());
            Issue(things[1]);

            // Builds the point's inventory as of today.
            var inventory = Store.GetInventoryView(Today, Of(point), new List<Order>(), true);

            // Telefon was sold and Laptop issued, so only Aparat is listed, followed by the totals
            // row.
            Assert.Equal(new[] { "Aparat", "Ł Ą C Z N I E:" }, inventory.Select(x => x.Description));
            Assert.Equal(things[2].Id, inventory[0].IdThing);
            // The total is the one remaining thing at 100.
            Assert.Equal(100, inventory[1].EstimatedTotalValue);
        }

        /// <summary>
        /// The totals row the store module shows under its rows: the goods of the filter summed,
        /// and the row still there when the filter finds no goods.
        /// </summary>
        [Fact]
        public void TheStoreListHasItsTotalsRowAlsoWhenNoGoodsMatch()
        {
            var point = AddPoint();
            // The totals row is returned even before the point has any goods.
            Assert.Equal("Ł Ą C Z N I E:", Store.GetStoreSummary(Of(point)).Description);

            AddReceipt(point, "Telefon", "Laptop");

            // Two goods at 100 each give 200.
            Assert.Equal(200, Store.GetStoreSummary(Of(point)).TotalValue);
        }

        [Fact]
        public void TheJpkMagExportHasTheReceiptsSalesAndIssuesOfThePeriod()
        {
            var point = AddPoint();
            var things = AddReceipt(point, "Telefon", "Laptop").Things;
            var buyer = NewCustomer();
            Sell(new[] { things[0] }, 150, buyer);
            Issue(things[1]);
            // The period runs from today up to, but not including, tomorrow.
            var period = new List<ICriterion> { Expression.Eq("IdCompany", point), Expression.Ge("Date", Today), Expression.Lt("Date", Today.AddDays(1)) };

            var jpk = Store.GetJpkMag(point, period, new[] { Order.Asc("Date"), Order.Asc("Id") });

            Assert.Equal(Server.Get<ICompanyService>().GetCompany(point, false).Symbol, jpk.StoreSymbol);
            // The PZ rows follow the Date, then Id, order passed in, which is the receipt's order
            // of things.
            Assert.Equal(new[] { "Telefon", "Laptop" }, jpk.PZ.Select(x => x.Description));
            Assert.All(jpk.PZ, x => Assert.Equal("FV 7/" + Today.Year, x.SourceDocNumber));
            Assert.Equal(buyer.Name, jpk.WZ.Single().Customer);
            Assert.Equal(150, jpk.WZ.Single().Value);
            Assert.Equal("Serwis", jpk.RW.Single().ToStore);
            Assert.Empty(jpk.MM);
            // A period ending before today holds none of the receipts.
            Assert.Empty(Store.GetJpkMag(point, new List<ICriterion> { Expression.Eq("IdCompany", point), Expression.Lt("Date", Today) }, new Order[0]).PZ);
        }

        [Fact]
        public void ASampleOfAStoresDictionaryIsSavedAndTheNextSaveWithoutItDeletesIt()
        {
            var configuration = Server.Get<IConfigurationService>();
            // The Guid suffix keeps this sample apart from others in the shared store 1.
            var description = "Obrączka " + System.Guid.NewGuid().ToString("N").Substring(0, 8);
            var samples = configuration.GetThingSamples(1).ToList();
            // Sequence puts the new sample after the existing ones.
            samples.Add(new ThingSample { IdStore = 1, Description = description, Sequence = samples.Count + 1, DefaultCategory = 0, Trial = 585 });

            configuration.SaveThingSamples(1, samples);
            var saved = configuration.GetThingSamples(1).Single(x => x.Description == description);
            Assert.Equal(585, saved.Trial);

            // Saving the list without the sample deletes it.
            configuration.SaveThingSamples(1, configuration.GetThingSamples(1).Where(x => x.Id != saved.Id).ToList());
            Assert.DoesNotContain(configuration.GetThingSamples(1), x => x.Description == description);
        }

        [Fact]
        public void ThePortTheDevicesDialogSavesIsThePortTheStoresReaderIsOpenedOn()
        {
            var point = AddPoint();
            var settings = Server.Get<ISettingsService>();
            var port = settings.GetSetting(CoreSettings.CoreIdentifiers.BarCodeCOM, point);
            // The setting's Items map a port name to a key, and the key for COM3 is chosen.
            port.IntValue = port.Items.Single(x => x.Value == "COM3").Key;

            settings.UpdateSetting(port, point, Admin);
            // The settings then report the port by name, COM3.
            Assert.Equal("COM3", Server.Get<IConfigurationService>().GetSettings(point).BarCodeCOMName);
        }
    }
}
