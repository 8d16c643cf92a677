using System;
using System.Linq;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Store;
using Xunit;

namespace Pawnshop.Tests.Server
{
    /// <summary>
    /// The global loan-event, purchase-event and sale schemes a new database comes with, as the
    /// operation dialogs look them up and use them.
    /// </summary>
    [Collection("Server")]
    public class SchemesTests : PawnshopTests
    {
        public SchemesTests(ServerFixture server) : base(server)
        {
        }

        private IConfigurationService Configuration => Server.Get<IConfigurationService>();

        [Fact]
        public void EachOperationDialogFindsASchemeOnANewDatabase()
        {
            var point = AddPoint();

            // The loan dialogs: payment, prolongation, agreement, cancellation, alienation and the
            // refund of a sale surplus, for each loan type; a payment can close the loan.
            foreach (var type in new[] { LoanType.Pawns, LoanType.Guarantors, LoanType.BillOfExchange, LoanType.Installment })
            {
                foreach (var operation in new[] { EventScheme.PAYMENT, EventScheme.PROLONGATE, EventScheme.AGREEMENT, EventScheme.CANCELLATION, EventScheme.ALIENATION, EventScheme.SURPLUS_REFUND })
                    Assert.NotEmpty(Configuration.GetEventSchemes(point, operation, type));
                Assert.Contains(Configuration.GetEventSchemes(point, EventScheme.PAYMENT, type), x => x.IsEndingPayment && new Payment { IdSchema = x.Id }.LastPayment);
                Assert.All(Configuration.GetEventSchemes(point, EventScheme.CANCELLATION, type), x => Assert.True(new Payment { IdSchema = x.Id }.LastPayment || type == LoanType.Installment));
            }
            // The refund dialog picks a scheme paying the loan, refunding the surplus, or both.
            var refunds = Configuration.GetEventSchemes(point, EventScheme.SURPLUS_REFUND, LoanType.Pawns);
            foreach (var (payment, refund) in new[] { (true, false), (false, true), (true, true) })
                Assert.Contains(refunds, x => x.IsSurplusRefundWithPayment == payment && x.IsSurplusRefundWithRefund == refund);

            // The purchase dialogs: prolongation and moving to sale for each type with redemption,
            // the cancellation of a preliminary contract, concluded with a final payment.
            foreach (var type in new[] { Purchase.REDEMPTION, Purchase.PRELIMINARY, Purchase.RESERVATION })
            {
                Assert.NotEmpty(Configuration.GetPurchaseEventSchemes(point, PurchaseEventScheme.PROLONGATE, type));
                Assert.NotEmpty(Configuration.GetPurchaseEventSchemes(point, PurchaseEventScheme.ALIENATION, type));
            }
            Assert.NotEmpty(Configuration.GetPurchaseEventSchemes(point, PurchaseEventScheme.CANCELLATION, Purchase.PRELIMINARY));
            Assert.Contains(Configuration.GetPurchaseEventSchemes(point, PurchaseEventScheme.ALIENATION, Purchase.PRELIMINARY), x => x.IsFinalPayment);

            // The sale dialog's schemes (a store sale and a purchase's redemption), each with its
            // correction and, for a receipt, its invoice-to-receipt scheme under the same VAT kind.
            var sales = Configuration.GetSaleSchemes(point);
            var documents = sales.Where(x => x.DocType == SaleScheme.INVOICE || x.DocType == SaleScheme.RECEIPT).ToList();
            Assert.Equal(new[] { false, true }, documents.Select(x => x.Repurchase).Distinct().OrderBy(x => x));
            Assert.Equal(new[] { SaleScheme.VAT_FROM_MARGIN, SaleScheme.VAT_FROM_SALE }, documents.Select(x => x.VatMargin).Distinct().OrderBy(x => x));
            Assert.Contains(documents, x => x.IsDefaultForPreciousMetals && !x.Repurchase);
            Assert.All(documents, x => Assert.Contains(sales, y => y.DocType == x.DocType + 2 && y.VatMargin == x.VatMargin));
            Assert.All(documents.Where(x => x.DocType == SaleScheme.RECEIPT), x => Assert.Contains(sales, y => y.IsInvoiceToReceipt && y.VatMargin == x.VatMargin));
        }

        [Fact]
        public void ALoanIsPaidAndAThingSoldWithTheSchemesTheDialogsOffer()
        {
            var point = AddPoint();
            var history = AddLoan(point);
            var loan = history.Loan;

            // The payment dialog's first choice, numbered and paid as it numbers and pays.
            var schemes = Configuration.GetEventSchemes(point, EventScheme.PAYMENT, loan.Type);
            var scheme = schemes.FirstOrDefault(x => x.IsDefault) ?? schemes.First();
            var paymentNo = Numbered(Events.GetNextPaymentNumber(Today, scheme.NumberType, scheme.NumberPrefix, point), scheme.NumberPrefix);
            Assert.True(Number.IsValidNumber(paymentNo.ToShortString(), scheme.NumberType, scheme.NumberMinLength));
            var due = history.State.Total.ToPay;
            Events.AddPayment(Stamp(new Payment
            {
                IdContract = loan.Id, Schema = scheme, IdSchema = scheme.Id, PaymentDate = Today, PaymentNo = paymentNo, PaymentForm = scheme.IdPaymentForm,
                Loan = history.State.Amount.ToPay, InterestNet = due - history.State.Amount.ToPay, Balance = due, RegDescription = "Spłata pożyczki"
            }, point), null, ContractStatus.Archived, null, NoDocuments, null);

            var paid = Events.GetLoanHistory(loan.Id);
            Assert.Equal(ContractStatus.Archived, paid.Loan.Status);
            Assert.Equal(scheme.Name, paid.Events.OfType<Payment>().Single().Schema.Name);
            Assert.True(paid.Events.OfType<Payment>().Single().LastPayment);
            Assert.True(Events.ExistPaymentNo(paymentNo, point));

            // The sale dialog's first choice for a thing taken over from another loan.
            var things = Alienate(AddLoan(point).Loan).Loan.Things;
            var sales = Configuration.GetSaleSchemes(point).Where(x => (x.DocType == SaleScheme.INVOICE || x.DocType == SaleScheme.RECEIPT) && !x.Repurchase).ToList();
            var sale = sales.FirstOrDefault(x => x.IsDefault) ?? sales.First();
            var form = Configuration.GetPaymentForms().Single(x => x.Id == sale.IdPaymentForm);
            var invoiceNo = Numbered(Store.GetNextInvoiceNo(Today, sale.NumberType, sale.NumberPrefix, point), sale.NumberPrefix);
            var invoice = new Invoice
            {
                IdCompany = point, UserSymbol = Admin, Date = Today, PaymentDate = Today, InvoiceNo = invoiceNo, Type = sale.VatMargin, DocType = sale.DocType,
                PaymentForm = form.Type, PaymentFormId = form.Id, Settled = form.Settle
            };
            things[0].Status = ThingStatus.Sold;
            invoice.Sales.Add(Stamp(new Sale(invoice) { IdContract = things[0].Contract.Id, Thing = things[0], ContractNo = things[0].Contract.ContractNo, Schema = sale,
                Amount = 700, VatRate = 23, Balance = 700, RegDescription = "Sprzedaż towaru" }, point));
            invoice.Total = 700;
            var id = Store.SaveInvoice(invoice, NoDocuments, null, false, false);

            Assert.True(Store.ExistInvoice(invoiceNo, sale.DocType == SaleScheme.RECEIPT, point));
            Assert.Equal(sale.Id, Events.GetInvoice(id).Sales.Single().IdSchema);
            Assert.Equal("2/" + Today.Year, Store.GetNextInvoiceNo(Today, sale.NumberType, sale.NumberPrefix, point).ToShortString());
        }
    }
}
