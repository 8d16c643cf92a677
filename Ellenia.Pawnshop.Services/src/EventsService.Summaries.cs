/*
 * Records purchase-contract events and builds one-row totals for several report views through
 * NHibernate. AddPurchaseEvent first checks the contract and the payment number. It then saves, in
 * one transaction, a payment and/or a term prolongation, their event-log entries, attached
 * documents and links, an optional schedule and the contract's new status. Two readers fetch
 * document titles for an event or a single document. Each Get...Summary method opens its own
 * session, turns the caller's filter into criteria, aggregates the view's numeric columns into one
 * instance via alias-to-bean mapping, and writes a fixed caption into a text field of it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Services;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using NHibernate;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using NHibernate.Criterion;
using NHibernate.Transform;
using ICriterion = Ellenia.Core.Services.Model.Criteria.ICriterion;

namespace Ellenia.Pawnshop.Services {
    public partial class EventsService : BaseManager, IEventsService, IDataLoaderService {

        /// <summary>
        /// At least one of payment and prolongate must be non-null, because the contract id,
        /// StatusDate and schedule id fall back from payment to prolongate. Both may be given, in
        /// which case the prolongation is tied to the payment. A null documents list fails in the
        /// foreach; an empty one just saves no documents.
        /// </summary>
        public void AddPurchaseEvent(PurchasePayment payment, RepurchaseTerm prolongate, int status, List<Document> documents, Schedule schedule) {
            using (var session = SessionFactory.OpenSession()) {
                // Payment takes precedence: if both are passed, the contract id comes from payment
                // and prolongate.IdContract is not consulted here.
                var idContract = payment != null ? payment.IdContract : prolongate.IdContract;
                var contract = session.Get<Purchase>(idContract);
                // These checks run before the try block, so their exceptions reach the caller as
                // is, without being logged or wrapped in the generic save error.
                if (contract == null) { throw new Exception("Brak umowy o podanym numerze"); }
                if (contract.Status == ContractStatus.Canceled) { throw new Exception("Umowa została już rozwiązana"); }
                if (contract.Status == ContractStatus.Redeemed) { throw new Exception("Umowa została już odkupiona"); }
                if (contract.Status == ContractStatus.Saled) { throw new Exception("Umowa została już przejęta"); }
                if (payment != null) {
                    // Payment numbers must be unique per company. The query projects only the Id,
                    // so a null result means no payment with this PaymentNo and IdCompany exists
                    // yet.
                    var criteria = session.CreateCriteria(typeof(PurchasePayment));
                    criteria.Add(Restrictions.Eq("PaymentNo", payment.PaymentNo));
                    criteria.Add(Restrictions.Eq("IdCompany", payment.IdCompany));
                    criteria.SetProjection(Projections.Id());
                    var paymentId = criteria.UniqueResult<int?>();
                    if (paymentId != null) {
                        throw new Exception(String.Format("Spłata o numerze: {0} już istnieje", payment.PaymentNo));
                    }
                }

                // Any failure inside the transaction is logged and rethrown wrapped. Disposing the
                // transaction without Commit rolls back everything saved so far, including the log
                // entries.
                try {
                    using (var tx = session.BeginTransaction()) {

                        if (payment != null) {
                            // The payment is saved first so its Id is available below for
                            // prolongate.IdRelatedPayment and for the EventDocument links;
                            // reordering these saves would leave those fields without the
                            // payment's identifier.
                            session.Save(payment);
                            // The log text holds the contract number, the payment date in short
                            // date format and TotalGross formatted as currency in the current
                            // culture.
                            session.Save(new EventsLog(payment.IdCompany, payment.UserSymbol, string.Format("Spłata zaliczki oraz odstępnego: {0}, z dnia: {1:d}, na kwotę: {2:C}", contract.ContractNo, payment.Date, payment.TotalGross)));
                        }
                        if (prolongate != null) {
                            if (payment != null) {
                                prolongate.IdRelatedPayment = payment.Id;
                            }
                            // Prolonging moves the contract's redemption date to the new due date;
                            // the contract change is persisted by the Save near the end of the
                            // transaction.
                            contract.RedemptionDate = prolongate.DueDate;
                            session.Save(prolongate);
                            session.Save(new EventsLog(prolongate.IdCompany, prolongate.UserSymbol, string.Format("Przedłużenie terminu odkupu w umowie: {0} do dnia: {1:d}", contract.ContractNo, prolongate.DueDate)));
                        }
                        // Each document is saved before its links are created, so document.Id is
                        // set when used. With both a payment and a prolongation, every document
                        // gets two EventDocument rows, one per event.
                        foreach (var document in documents) {
                            session.Save(document);
                            if (payment != null) {
                                session.Save(new EventDocument {
                                    IdDocument = document.Id,
                                    IdEvent = payment.Id
                                });
                            }
                            if (prolongate != null) {
                                session.Save(new EventDocument {
                                    IdDocument = document.Id,
                                    IdEvent = prolongate.Id
                                });
                            }
                        }
                        if (schedule != null) {
                            // The schedule is always bound to the same contract as the event,
                            // taking the id from payment when present, otherwise from prolongate.
                            schedule.IdContract = payment?.IdContract ?? prolongate?.IdContract;
                            session.Save(schedule);
                        }
                        // For status 5 or 6 every thing under the contract is marked Returned and
                        // the contract's Mark is reset to 0 before the status itself is written.
                        if (status == 6 || status == 5) {
                            foreach (var thing in contract.Things) {
                                thing.Status = ThingStatus.Returned;
                            }
                            contract.Mark = 0;
                        }
                        // The status is stored as given by the caller; StatusDate uses the payment
                        // date when a payment exists, otherwise the prolongation date.
                        contract.Status = status;
                        contract.StatusDate = payment?.Date ?? prolongate.Date;
                        session.Save(contract);
                        tx.Commit();
                    }
                } catch (Exception ex) {
                    Logger.Error(ex);
                    // The original exception stays available as InnerException, while callers see
                    // a generic save-error message.
                    throw new Exception("Błąd podczas zapisu danych!", ex);
                }
            }
        }

        /// <summary>
        /// Returns document titles keyed by document id for one event of the given type. An event
        /// with no documents yields an empty dictionary; a repeated IdDocument in the view would
        /// make ToDictionary throw, and that error passes through HandleException with the given
        /// message.
        /// </summary>
        public IDictionary<int, string> GetEventDocumentNames(int type, int idEvent) {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession()) {
                    var criteria = session.CreateCriteria(typeof(DocumentView));
                    criteria.Add(Restrictions.Eq("IdEvent", idEvent));
                    criteria.Add(Restrictions.Eq("Type", type));
                    return criteria.List<DocumentView>().ToDictionary(x => x.IdDocument, y => y.Title);
                }
            }, "Błąd podczas odczytu danych dokumentów!");
        }

        public Document GetEventDocument(int id) {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession()) {
                    // Loads a single document by id through the named query GetDocument;
                    // UniqueResult gives null when no row matches.
                    return session.GetNamedQuery("GetDocument").SetInt32("id", id).UniqueResult<Document>();
                }
            }, "Błąd podczas odczytu danych dokumentów!");
        }

        /// <summary>
        /// Builds one totals row for EventView. Each caller criterion is converted by
        /// CriteriaBuilder and added to the criteria, so all of them must match (logical AND); an
        /// empty filter sums the whole view.
        /// </summary>
        public EventView GetEventsSummary(IList<ICriterion> filter) {
            using (var session = SessionFactory.OpenSession()) {
                var criteria = session.CreateCriteria(typeof(EventView));
                foreach (var crit in filter) {
                    criteria.Add(CriteriaBuilder.Create(crit));
                }
                // Each alias equals the EventView property name, which is what lets AliasToBean
                // fill the result object from the projected columns.
                criteria.SetProjection(Projections.ProjectionList()
                    .Add(Projections.Sum("Loans"), "Loans")
                    .Add(Projections.Sum("Purchases"), "Purchases")
                    .Add(Projections.Sum("Supplements"), "Supplements")
                    .Add(Projections.Sum("Expenses"), "Expenses")
                    .Add(Projections.Sum("Sales"), "Sales")
                    .Add(Projections.Sum("Payments"), "Payments")
                    .Add(Projections.Sum("PaymentCosts"), "PaymentCosts")
                    .Add(Projections.Sum("Refunds"), "Refunds")
                );
                criteria.SetResultTransformer(Transformers.AliasToBean(typeof(EventView)));
                // An aggregate projection with no grouping returns exactly one row, so result is
                // not null even when no rows match the filter.
                var result = criteria.UniqueResult<EventView>();
                // SQL SUM over zero rows is NULL; for example, a date filter matching no events
                // leaves every total null, and these lines turn each one into 0. The other summary
                // methods below leave such nulls unchanged.
                if (!result.Loans.HasValue) { result.Loans = 0; }
                if (!result.Purchases.HasValue) { result.Purchases = 0; }
                if (!result.Supplements.HasValue) { result.Supplements = 0; }
                if (!result.Expenses.HasValue) { result.Expenses = 0; }
                if (!result.Sales.HasValue) { result.Sales = 0; }
                if (!result.Payments.HasValue) { result.Payments = 0; }
                if (!result.PaymentCosts.HasValue) { result.PaymentCosts = 0; }
                if (!result.Refunds.HasValue) { result.Refunds = 0; }
                // The fixed caption goes into the text column so the aggregated row can be shown
                // with a label next to the detail rows.
                result.RegDescription = "Ł Ą C Z N I E:";
                return result;
            }
        }

        /// <summary>
        /// Same pattern as GetEventsSummary, summing only Supplements and Expenses; an empty match
        /// leaves both null.
        /// </summary>
        public ExpanseView GetExpanseSummary(IList<ICriterion> filter) {
            using (var session = SessionFactory.OpenSession()) {
                var criteria = session.CreateCriteria(typeof(ExpanseView));
                foreach (var crit in filter) {
                    criteria.Add(CriteriaBuilder.Create(crit));
                }
                criteria.SetProjection(Projections.ProjectionList()
                    .Add(Projections.Sum("Supplements"), "Supplements")
                    .Add(Projections.Sum("Expenses"), "Expenses")
                );
                criteria.SetResultTransformer(Transformers.AliasToBean(typeof(ExpanseView)));
                var result = criteria.UniqueResult<ExpanseView>();
                result.Description = "Ł Ą C Z N I E:";
                return result;
            }
        }

        /// <summary>
        /// Count("Id") gives the number of matching payments, 0 on an empty match, while every
        /// summed column would be null in that case. Net, VAT and gross amounts of each charge are
        /// summed separately rather than derived from one another.
        /// </summary>
        public PaymentView GetPaymentsSummary(IList<ICriterion> filter) {
            using (var session = SessionFactory.OpenSession()) {
                var criteria = session.CreateCriteria(typeof(PaymentView));
                foreach (var crit in filter) {
                    criteria.Add(CriteriaBuilder.Create(crit));
                }
                // Aliases must match PaymentView property names exactly; a mismatch breaks the
                // AliasToBean mapping.
                criteria.SetProjection(Projections.ProjectionList()
                    .Add(Projections.Count("Id"), "Count")
                    .Add(Projections.Sum("Loan"), "Loan")
                    .Add(Projections.Sum("InterestGross"), "InterestGross")
                    .Add(Projections.Sum("InterestNet"), "InterestNet")
                    .Add(Projections.Sum("InterestVat"), "InterestVat")
                    .Add(Projections.Sum("InitialFeeGross"), "InitialFeeGross")
                    .Add(Projections.Sum("InitialFeeNet"), "InitialFeeNet")
                    .Add(Projections.Sum("InitialFeeVat"), "InitialFeeVat")
                    .Add(Projections.Sum("ChargesGross"), "ChargesGross")
                    .Add(Projections.Sum("ChargesNet"), "ChargesNet")
                    .Add(Projections.Sum("ChargesVat"), "ChargesVat")
                    .Add(Projections.Sum("FixedCostsGross"), "FixedCostsGross")
                    .Add(Projections.Sum("FixedCostsNet"), "FixedCostsNet")
                    .Add(Projections.Sum("FixedCostsVat"), "FixedCostsVat")
                    .Add(Projections.Sum("LatePaymentFeeGross"), "LatePaymentFeeGross")
                    .Add(Projections.Sum("LatePaymentFeeNet"), "LatePaymentFeeNet")
                    .Add(Projections.Sum("LatePaymentFeeVat"), "LatePaymentFeeVat")
                    .Add(Projections.Sum("TotalCosts"), "TotalCosts")
                    .Add(Projections.Sum("Total"), "Total")
                    .Add(Projections.Sum("TotalVat"), "TotalVat")
                    .Add(Projections.Sum("Balance"), "Balance")
                    .Add(Projections.Sum("ProlongateAmount"), "ProlongateAmount")
                );
                criteria.SetResultTransformer(Transformers.AliasToBean(typeof(PaymentView)));
                var result = criteria.UniqueResult<PaymentView>();
                result.CustomerName = "Ł Ą C Z N I E:";
                return result;
            }
        }

        /// <summary>
        /// Sums surplus, surplus fee and refund over the filtered RefundView rows and labels the
        /// row through the Customer field.
        /// </summary>
        public RefundView GetRefundSummary(IList<ICriterion> filter) {
            using (var session = SessionFactory.OpenSession()) {
                var criteria = session.CreateCriteria(typeof(RefundView));
                foreach (var crit in filter) {
                    criteria.Add(CriteriaBuilder.Create(crit));
                }
                criteria.SetProjection(Projections.ProjectionList()
                    .Add(Projections.Sum("Surplus"), "Surplus")
                    .Add(Projections.Sum("SurplusFee"), "SurplusFee")
                    .Add(Projections.Sum("Refund"), "Refund")
                );
                criteria.SetResultTransformer(Transformers.AliasToBean(typeof(RefundView)));
                var result = criteria.UniqueResult<RefundView>();
                result.Customer = "Ł Ą C Z N I E:";
                return result;
            }
        }

        /// <summary>
        /// Counts matching purchase payments and sums their prolongation amounts, advances,
        /// withdrawal gross/net/VAT, totals and balances into one PurchasePaymentView.
        /// </summary>
        public PurchasePaymentView GetPurchasePaymentsSummary(IList<ICriterion> filter) {
            using (var session = SessionFactory.OpenSession()) {
                var criteria = session.CreateCriteria(typeof(PurchasePaymentView));
                foreach (var crit in filter) {
                    criteria.Add(CriteriaBuilder.Create(crit));
                }
                criteria.SetProjection(Projections.ProjectionList()
                    .Add(Projections.Count("Id"), "Count")
                    .Add(Projections.Sum("ProlongateAmount"), "ProlongateAmount")
                    .Add(Projections.Sum("Advance"), "Advance")
                    .Add(Projections.Sum("WithdrawalGross"), "WithdrawalGross")
                    .Add(Projections.Sum("WithdrawalNet"), "WithdrawalNet")
                    .Add(Projections.Sum("WithdrawalVat"), "WithdrawalVat")
                    .Add(Projections.Sum("Total"), "Total")
                    .Add(Projections.Sum("Balance"), "Balance")
                );
                criteria.SetResultTransformer(Transformers.AliasToBean(typeof(PurchasePaymentView)));
                var result = criteria.UniqueResult<PurchasePaymentView>();
                result.CustomerName = "Ł Ą C Z N I E:";
                return result;
            }
        }

        /// <summary>
        /// Sums purchase, sale, profit and VAT columns of the filtered invoices; the caption goes
        /// into Name, the text field used by this view.
        /// </summary>
        public InvoiceView GetInvoicesSummary(IList<ICriterion> filter) {
            using (var session = SessionFactory.OpenSession()) {
                var criteria = session.CreateCriteria(typeof(InvoiceView));
                foreach (var crit in filter) {
                    criteria.Add(CriteriaBuilder.Create(crit));
                }
                criteria.SetProjection(Projections.ProjectionList()
                    .Add(Projections.Sum("Purchase"), "Purchase")
                    .Add(Projections.Sum("Sale"), "Sale")
                    .Add(Projections.Sum("ProfitLoss"), "ProfitLoss")
                    .Add(Projections.Sum("Profit"), "Profit")
                    .Add(Projections.Sum("Vat"), "Vat")
                    .Add(Projections.Sum("Balance"), "Balance")
                    .Add(Projections.Sum("ProfitSale"), "ProfitSale")
                    .Add(Projections.Sum("ProfitGross"), "ProfitGross")
                    .Add(Projections.Sum("ProfitNet"), "ProfitNet")
                    .Add(Projections.Sum("ProfitVat"), "ProfitVat")
                    .Add(Projections.Sum("SaleGross"), "SaleGross")
                    .Add(Projections.Sum("SaleNet"), "SaleNet")
                    .Add(Projections.Sum("SaleVat"), "SaleVat")
                    .Add(Projections.Sum("SaleReverted"), "SaleReverted")
                );
                criteria.SetResultTransformer(Transformers.AliasToBean(typeof(InvoiceView)));
                var result = criteria.UniqueResult<InvoiceView>();
                result.Name = "Ł Ą C Z N I E:";
                return result;
            }
        }

        /// <summary>
        /// Returns count, total amount and total costs of matching loans in one LoanView.
        /// </summary>
        public LoanView GetLoansSummary(IList<ICriterion> filter) {
            using (var session = SessionFactory.OpenSession()) {
                var criteria = session.CreateCriteria(typeof(LoanView));
                foreach (var crit in filter) {
                    criteria.Add(CriteriaBuilder.Create(crit));
                }
                criteria.SetProjection(Projections.ProjectionList()
                    .Add(Projections.Count("Id"), "Count")
                    .Add(Projections.Sum("Amount"), "Amount")
                    .Add(Projections.Sum("Costs"), "Costs")
                );
                criteria.SetResultTransformer(Transformers.AliasToBean(typeof(LoanView)));
                var result = criteria.UniqueResult<LoanView>();
                result.Name = "Ł Ą C Z N I E:";
                return result;
            }
        }

        /// <summary>
        /// Print variant of the loan totals: adds real costs, estimated value, paid amount, sale
        /// amounts and profit, each split into net and VAT where the view provides both.
        /// </summary>
        public LoanPrintView GetLoansPrintSummary(IList<ICriterion> filter) {
            using (var session = SessionFactory.OpenSession()) {
                var criteria = session.CreateCriteria(typeof(LoanPrintView));
                foreach (var crit in filter) {
                    criteria.Add(CriteriaBuilder.Create(crit));
                }
                criteria.SetProjection(Projections.ProjectionList()
                    .Add(Projections.Count("Id"), "Count")
                    .Add(Projections.Sum("Amount"), "Amount")
                    .Add(Projections.Sum("Costs"), "Costs")
                    .Add(Projections.Sum("RealCostsNet"), "RealCostsNet")
                    .Add(Projections.Sum("RealCostsVat"), "RealCostsVat")
                    .Add(Projections.Sum("EstimatedValue"), "EstimatedValue")
                    .Add(Projections.Sum("PaidAmount"), "PaidAmount")
                    .Add(Projections.Sum("SaleAmountNet"), "SaleAmountNet")
                    .Add(Projections.Sum("SaleAmountVat"), "SaleAmountVat")
                    .Add(Projections.Sum("ProfitNet"), "ProfitNet")
                    .Add(Projections.Sum("ProfitVat"), "ProfitVat")
                );
                criteria.SetResultTransformer(Transformers.AliasToBean(typeof(LoanPrintView)));
                var result = criteria.UniqueResult<LoanPrintView>();
                result.Name = "Ł Ą C Z N I E:";
                return result;
            }
        }

        /// <summary>
        /// Counts matching purchases and sums their amount and redemption profit.
        /// </summary>
        public PurchaseView GetPurchaseSummary(IList<ICriterion> filter) {
            using (var session = SessionFactory.OpenSession()) {
                var criteria = session.CreateCriteria(typeof(PurchaseView));
                foreach (var crit in filter) {
                    criteria.Add(CriteriaBuilder.Create(crit));
                }
                criteria.SetProjection(Projections.ProjectionList()
                    .Add(Projections.Count("Id"), "Count")
                    .Add(Projections.Sum("Amount"), "Amount")
                    .Add(Projections.Sum("RedemptionProfit"), "RedemptionProfit")
                );
                criteria.SetResultTransformer(Transformers.AliasToBean(typeof(PurchaseView)));
                var result = criteria.UniqueResult<PurchaseView>();
                result.Customer = "Ł Ą C Z N I E:";
                return result;
            }
        }

        /// <summary>
        /// Print variant of the purchase totals; unlike GetPurchaseSummary it projects no count, so
        /// that field of the result is not set by the query.
        /// </summary>
        public PurchasePrintView GetPurchasePrintSummary(IList<ICriterion> filter) {
            using (var session = SessionFactory.OpenSession()) {
                var criteria = session.CreateCriteria(typeof(PurchasePrintView));
                foreach (var crit in filter) {
                    criteria.Add(CriteriaBuilder.Create(crit));
                }
                // Along with the sale and profit sums, ThingsValue, PccAmount and Pcc are totalled
                // so the printed summary carries them as well.
                criteria.SetProjection(Projections.ProjectionList()
                    .Add(Projections.Sum("Amount"), "Amount")
                    .Add(Projections.Sum("RedemptionProfit"), "RedemptionProfit")
                    .Add(Projections.Sum("SaleAmountNet"), "SaleAmountNet")
                    .Add(Projections.Sum("SaleAmountVat"), "SaleAmountVat")
                    .Add(Projections.Sum("ProfitNet"), "ProfitNet")
                    .Add(Projections.Sum("ProfitVat"), "ProfitVat")
                    .Add(Projections.Sum("ThingsValue"), "ThingsValue")
                    .Add(Projections.Sum("PccAmount"), "PccAmount")
                    .Add(Projections.Sum("Pcc"), "Pcc")
                );
                criteria.SetResultTransformer(Transformers.AliasToBean(typeof(PurchasePrintView)));
                var result = criteria.UniqueResult<PurchasePrintView>();
                result.Customer = "Ł Ą C Z N I E:";
                return result;
            }
        }
    }
}
