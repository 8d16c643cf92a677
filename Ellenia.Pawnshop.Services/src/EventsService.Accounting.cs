/*
 * Computes accounting summaries and records cash-register activity for the events service. The
 * summary queries build an NHibernate criteria over a view type, add each caller criterion through
 * CriteriaBuilder, project aggregates under aliases equal to property names, and map the single
 * result row back onto that view type with AliasToBean. Supplement and expense writes reject a
 * document number already used in the same company, then save the record, an EventsLog entry and
 * document links in one transaction. DeleteContract unlinks related contracts, then walks the
 * contract's events newest-first, removing their documents, schedules, auctions, unreferenced
 * pictures and the events themselves. Every write runs inside HandleException with its own error
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using NHibernate.Transform;
using NHibernate.Linq;
using NHibernate.Criterion;

using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Contracts;

using Ellenia.Core.Services;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Criteria;

using ICriterion = Ellenia.Core.Services.Model.Criteria.ICriterion;

namespace Ellenia.Pawnshop.Services
{
    public partial class EventsService : BaseManager, IEventsService, IDataLoaderService
    {
        /// <summary>
        /// Returns one InternalView holding the row count and the net and gross totals of every
        /// InternalView row that matches the filter.
        /// </summary>
        public InternalView GetInternalSummary(IList<ICriterion> filter)
        {
            using (var session = SessionFactory.OpenSession())
            {
                var criteria = session.CreateCriteria(typeof(InternalView));

                // Criteria added one by one are combined with AND, so an empty filter aggregates
                // the whole view.
                foreach (var criterion in filter)
                {
                    criteria.Add(CriteriaBuilder.Create(criterion));
                }

                // Each alias must match a writable property of InternalView, because AliasToBean
                // assigns results to properties by alias name.
                criteria.SetProjection
                (
                    Projections.ProjectionList()
                        .Add(Projections.Count("Id"), "Count")
                        .Add(Projections.Sum("NetValue"), "NetValue")
                        .Add(Projections.Sum("GrossValue"), "GrossValue")
                );
                criteria.SetResultTransformer(Transformers.AliasToBean(typeof(InternalView)));

                // An aggregate projection with no grouping returns exactly one row, so
                // UniqueResult is used rather than List.
                var result = criteria.UniqueResult<InternalView>();
                // Things is not projected by the query, so it is filled here with a fixed label
                // string.
                result.Things = "Ł Ą C Z N I E:";
                return result;
            }
        }

        /// <summary>
        /// Same sums as the daily variant, plus a fixed label in Description, which the query does
        /// not fill.
        /// </summary>
        public AccountingLoansView GetAccountingLoansSummary(IList<ICriterion> filter)
        {
            var result = GetAccountingLoansSummary<AccountingLoansView>(filter);
            result.Description = "Ł Ą C Z N I E:";
            return result;
        }

        /// <summary>
        /// Returns the generic loan sums mapped onto AccountingLoansDailyView, with nothing set
        /// afterwards.
        /// </summary>
        public AccountingLoansDailyView GetAccountingLoansDailySummary(IList<ICriterion> filter)
        {
            return GetAccountingLoansSummary<AccountingLoansDailyView>(filter);
        }

        /// <summary>
        /// T serves both as the mapped entity that is queried and as the bean that receives the
        /// sums, so T must be mapped and must expose a settable property for each alias below.
        /// </summary>
        public T GetAccountingLoansSummary<T>(IList<ICriterion> filter)
        {
            using (var session = SessionFactory.OpenSession())
            {
                var criteria = session.CreateCriteria(typeof(T));

                foreach (var criterion in filter)
                {
                    criteria.Add(CriteriaBuilder.Create(criterion));
                }

                criteria.SetProjection
                (
                    Projections.ProjectionList()
                        .Add(Projections.Sum("InterestNet"), "InterestNet")
                        .Add(Projections.Sum("InterestVat"), "InterestVat")
                        .Add(Projections.Sum("InitialFeeNet"), "InitialFeeNet")
                        .Add(Projections.Sum("InitialFeeVat"), "InitialFeeVat")
                        .Add(Projections.Sum("ChargesNet"), "ChargesNet")
                        .Add(Projections.Sum("ChargesVat"), "ChargesVat")
                        .Add(Projections.Sum("FixedCostsNet"), "FixedCostsNet")
                        .Add(Projections.Sum("FixedCostsVat"), "FixedCostsVat")
                        .Add(Projections.Sum("LatePaymentFeeNet"), "LatePaymentFeeNet")
                        .Add(Projections.Sum("LatePaymentFeeVat"), "LatePaymentFeeVat")
                        .Add(Projections.Sum("Alienation"), "Alienation")
                        .Add(Projections.Sum("Sales"), "Sales")
                        .Add(Projections.Sum("ProfitNet"), "ProfitNet")
                        .Add(Projections.Sum("ProfitVat"), "ProfitVat")
                        .Add(Projections.Sum("Surplus"), "Surplus")
                        .Add(Projections.Sum("SurplusFee"), "SurplusFee")
                        .Add(Projections.Sum("Refund"), "Refund")
                        .Add(Projections.Sum("ShiftNet"), "ShiftNet")
                        .Add(Projections.Sum("ShiftVat"), "ShiftVat")
                );
                // Without this transformer the single row would come back as an object array, not
                // as T.
                criteria.SetResultTransformer(Transformers.AliasToBean(typeof(T)));

                return criteria.UniqueResult<T>();
            }
        }

        /// <summary>
        /// Sums the sales, profit and net-value columns of AccountingSalesView over the filtered
        /// rows and returns them as one view object.
        /// </summary>
        public AccountingSalesView GetAccountingSalesSummary(IList<ICriterion> filter)
        {
            using (var session = SessionFactory.OpenSession())
            {
                var criteria = session.CreateCriteria(typeof(AccountingSalesView));

                foreach (var criterion in filter)
                {
                    criteria.Add(CriteriaBuilder.Create(criterion));
                }

                criteria.SetProjection
                (
                    Projections.ProjectionList()
                        .Add(Projections.Sum("Alienation"), "Alienation")
                        .Add(Projections.Sum("ProfitSale"), "ProfitSale")
                        .Add(Projections.Sum("Profit"), "Profit")
                        .Add(Projections.Sum("ProfitNet"), "ProfitNet")
                        .Add(Projections.Sum("ProfitVat"), "ProfitVat")
                        .Add(Projections.Sum("Sale"), "Sale")
                        .Add(Projections.Sum("SaleNet"), "SaleNet")
                        .Add(Projections.Sum("SaleVat"), "SaleVat")
                        .Add(Projections.Sum("SaleReverted"), "SaleReverted")
                        .Add(Projections.Sum("NetValue"), "NetValue")
                );
                criteria.SetResultTransformer(Transformers.AliasToBean(typeof(AccountingSalesView)));

                var result = criteria.UniqueResult<AccountingSalesView>();
                // Description is not projected, so it receives the fixed label string after
                // mapping.
                result.Description = "Ł Ą C Z N I E:";
                return result;
            }
        }

        /// <summary>
        /// Sums the amount, cost, fee and refund columns of AccountingContractView over the
        /// filtered rows into one object.
        /// </summary>
        public AccountingContractView GetContractsSummary(IList<ICriterion> filter)
        {
            using (var session = SessionFactory.OpenSession())
            {
                var criteria = session.CreateCriteria(typeof(AccountingContractView));

                foreach (var criterion in filter)
                {
                    criteria.Add(CriteriaBuilder.Create(criterion));
                }

                criteria.SetProjection
                (
                    Projections.ProjectionList()
                        .Add(Projections.Sum("Amount"), "Amount")
                        .Add(Projections.Sum("Costs"), "Costs")
                        .Add(Projections.Sum("SaleProfit"), "SaleProfit")
                        .Add(Projections.Sum("SaleAmount"), "SaleAmount")
                        .Add(Projections.Sum("PaidAmount"), "PaidAmount")
                        .Add(Projections.Sum("Interest"), "Interest")
                        .Add(Projections.Sum("InitialFee"), "InitialFee")
                        .Add(Projections.Sum("Charges"), "Charges")
                        .Add(Projections.Sum("FixedCosts"), "FixedCosts")
                        .Add(Projections.Sum("LatePaymentFee"), "LatePaymentFee")
                        .Add(Projections.Sum("Surplus"), "Surplus")
                        .Add(Projections.Sum("SurplusFee"), "SurplusFee")
                        .Add(Projections.Sum("Refund"), "Refund")
                );
                criteria.SetResultTransformer(Transformers.AliasToBean(typeof(AccountingContractView)));

                var result = criteria.UniqueResult<AccountingContractView>();
                // Customer is not projected, so it receives the fixed label string after mapping.
                result.Customer = "Ł Ą C Z N I E:";
                return result;
            }
        }

        /// <summary>
        /// Stores a cash supplement with its attached documents; the document number must be unique
        /// within the company, or nothing is written.
        /// </summary>
        public void UpdateSupplement(Supplement item, IList<Document> documents)
        {
            HandleException(() =>
                {
                    using (var session = SessionFactory.OpenSession())
                    {
                        // Looks up only the Id of a supplement with the same DocumentNo and
                        // IdCompany; a non-null result means the number is already taken.
                        var criteria = session.CreateCriteria(typeof(Supplement));
                        criteria.Add(Restrictions.Eq("DocumentNo", item.DocumentNo));
                        criteria.Add(Restrictions.Eq("IdCompany", item.IdCompany));
                        criteria.SetProjection(Projections.Id());

                        // This check runs before the transaction opens, so the exception leaves
                        // the database untouched.
                        if (criteria.UniqueResult<int?>().HasValue)
                        {
                            throw new Exception(string.Format("Dokument o numerze: {0} już istnieje", item.DocumentNo));
                        }

                        // The item, the log entry and every document link are committed together;
                        // an exception before Commit means the transaction is disposed without
                        // being committed.
                        using (var transaction = session.BeginTransaction())
                        {
                            session.Save(item);
                            session.Save(new EventsLog(item.IdCompany, item.UserSymbol,
                                string.Format("Uzupełnienie kasy: {0}, z dnia: {1:d}, o kwotę: {2:C}",
                                              item.DocumentNo, item.Date, item.Amount)));

                            // Each document is saved before its link is built, so document.Id and
                            // item.Id hold the identifiers assigned by Save when the EventDocument
                            // is created.
                            foreach (var document in documents)
                            {
                                session.Save(document);

                                var eventDocument = new EventDocument
                                    {
                                        IdDocument = document.Id,
                                        IdEvent = item.Id
                                    };
                                session.Save(eventDocument);
                            }

                            // With an empty documents list the supplement and its log entry are
                            // still committed.
                            transaction.Commit();
                        }
                    }
                },
                "Błąd podczas zapisu danych uzupełnienia konta!");
        }

        /// <summary>
        /// Mirrors UpdateSupplement for expenses: same duplicate-number check per company, same
        /// transaction, log entry and document links.
        /// </summary>
        public void UpdateExpense(Expense item, IList<Document> documents)
        {
            HandleException(() =>
                {
                    using (var session = SessionFactory.OpenSession())
                    {
                        var criteria = session.CreateCriteria(typeof(Expense));
                        criteria.Add(Restrictions.Eq("DocumentNo", item.DocumentNo));
                        criteria.Add(Restrictions.Eq("IdCompany", item.IdCompany));
                        criteria.SetProjection(Projections.Id());

                        // A match on DocumentNo and IdCompany aborts the write before any save.
                        if (criteria.UniqueResult<int?>().HasValue)
                        {
                            throw new Exception(string.Format("Dokument o numerze: {0} już istnieje", item.DocumentNo));
                        }

                        using (var transaction = session.BeginTransaction())
                        {
                            session.Save(item);
                            session.Save(new EventsLog(item.IdCompany, item.UserSymbol,
                                string.Format("Wydatki z kasy: {0}, z dnia: {1:d}, na kwotę: {2:C}",
                                              item.DocumentNo, item.Date, item.Amount)));

                            foreach (var document in documents)
                            {
                                session.Save(document);

                                var eventDocument = new EventDocument
                                {
                                    IdDocument = document.Id,
                                    IdEvent = item.Id
                                };
                                session.Save(eventDocument);
                            }

                            transaction.Commit();
                        }
                    }
                },
                "Błąd podczas zapisu danych wydatku!");
        }

        /// <summary>
        /// Recomputes Balance from its nullable parts, then saves the item and logs the resulting
        /// amount in one transaction.
        /// </summary>
        public void UpdateBalance(Balance item)
        {
            HandleException(() =>
                {
                    using (var session = SessionFactory.OpenSession())
                    {
                        using (var transaction = session.BeginTransaction())
                        {
                            // Balance is reset first, so any value already stored in it is
                            // ignored.
                            item.Balance = 0;

                            if (item.Supplements.HasValue)
                            {
                                item.Balance += item.Supplements.Value;
                            }

                            if (item.Payments.HasValue)
                            {
                                item.Balance += item.Payments.Value;
                            }

                            if (item.Sales.HasValue)
                            {
                                item.Balance += item.Sales.Value;
                            }

                            // Null parts are skipped and so count as zero; for example Supplements
                            // 1000, Payments 200, Loans 500, Expenses 50 and all others null give
                            // 1000 + 200 - 500 - 50 = 650.
                            if (item.Loans.HasValue)
                            {
                                item.Balance -= item.Loans.Value;
                            }

                            if (item.Purchases.HasValue)
                            {
                                item.Balance -= item.Purchases.Value;
                            }

                            if (item.Expenses.HasValue)
                            {
                                item.Balance -= item.Expenses.Value;
                            }

                            if (item.Refunds.HasValue)
                            {
                                item.Balance -= item.Refunds.Value;
                            }

                            // The log message is built after the computation, so it reports the
                            // new balance.
                            session.Save(item);
                            session.Save(new EventsLog(item.IdCompany, item.UserSymbol,
                                string.Format("Aktualizacja salda kasy z dnia: {0:d}. Kwota salda: {1:C}",
                                              item.Date, item.Balance)));

                            transaction.Commit();
                        }
                    }
                },
                "Błąd podczas zapisu danych salda!");
        }

        /// <summary>
        /// Returns the latest event Date of the company, or DateTime.MinValue when the company has
        /// no events.
        /// </summary>
        public DateTime GetLastEventDate(int idCompany)
        {
            using (var session = SessionFactory.OpenSession())
            {
                var criteria = session.CreateCriteria(typeof (Event));

                criteria = criteria.Add(Restrictions.Eq("IdCompany", idCompany));
                criteria.SetProjection(Projections.Max("Date"));

                DateTime? result = criteria.UniqueResult<DateTime?>();
                // Max over zero rows yields null, which is mapped to DateTime.MinValue.
                return result.HasValue ? result.GetValueOrDefault() : DateTime.MinValue;
            }
        }

        /// <summary>
        /// Sets the status of the loan with the given id and writes it at once.
        /// </summary>
        public void ChangeLoansStatus(int idContract, int status, string userSymbol)
        {
            HandleException(() =>
                {
                    using (var session = SessionFactory.OpenSession())
                    {
                        // Get loads the loan by primary key; the status change is made on that
                        // loaded instance.
                        var item = session.Get<Loan>(idContract);
                        item.Status = status;

                        session.Update(item);
                        // No transaction is opened here, so Flush is what pushes the update to the
                        // database before the session closes.
                        session.Flush();
                    }
                },
                "Błąd podczas zmiany statusu umowy!");
        }

        /// <summary>
        /// Deletes a contract with every event recorded for it, along with linked documents,
        /// schedules, auctions and pictures no other thing references, in one transaction.
        /// </summary>
        public void DeleteContract(int idContract, string userSymbol)
        {
            HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    // Loads every event of the contract, sorted by Id descending, so later events
                    // are processed first.
                    var totalLog = session.CreateCriteria(typeof(Event));
                    totalLog.Add(Restrictions.Eq("IdContract", idContract));
                    totalLog.AddOrder(NHibernate.Criterion.Order.Desc("Id"));

                    var log = totalLog.List<Event>();
                    // The last element has the smallest Id and is taken as the contract itself;
                    // the as cast yields null when that event is not a Contract.
                    var contract = log.Last() as Contract;

                    // Other contracts whose IdRelatedContract points at this one must be unlinked
                    // before it is deleted.
                    var currentContracts = session.CreateCriteria(typeof(Contract));
                    currentContracts.Add(Restrictions.Eq("IdRelatedContract", idContract));

                    var relatedContracts = currentContracts.List<Contract>();

                    using (var transaction = session.BeginTransaction())
                    {

                        #region Wyzerowanie powiązania do tej umowy

                        if (relatedContracts.Any())
                        {
                            foreach (var item in relatedContracts)
                            {
                                item.IdRelatedContract = null;
                                session.Update(item);
                            }
                            // The flush writes the cleared references before any deletion runs.
                            session.Flush();
                        }

                        #endregion

                        #region Usunięcie wszystkiego związanego z umową

                        // idPayment is declared outside the loop, so a value set by one event
                        // stays in place for later events that are not of the three
                        // payment-carrying types.
                        int? idPayment;
                        idPayment = null;
                        foreach (var item in log)
                        {
                            var criteria = session.CreateCriteria<EventDocument>();

                            // Prolongate, RepurchaseTerm and Refund carry the id of a related
                            // payment event, whose documents are removed together with the current
                            // event's.
                            if (item is Prolongate) idPayment = (item as Prolongate).IdRelatedPayment as int?;
                            else if (item is RepurchaseTerm) idPayment = (item as RepurchaseTerm).IdRelatedPayment as int?;
                            else if (item is Refund) idPayment = (item as Refund).IdRelatedPayment as int?;

                            // When the current event is the remembered related payment itself, its
                            // document links are not queried again.
                            if (item.Id != idPayment)
                            {
                                if (idPayment != null)
                                {
                                    // Fetches the links of both the current event and its related
                                    // payment in one query.
                                    criteria.Add(Restrictions.In("IdEvent", new[] { item.Id, idPayment.Value }));
                                }
                                else
                                {
                                    criteria.Add(Restrictions.Eq("IdEvent", item.Id));
                                }

                                var links = criteria.List<EventDocument>();

                                foreach (var link in links)
                                {
                                    session.Delete(link);
                                }

                                // Distinct makes each document id deleted once, even when the
                                // document is linked to both events.
                                foreach (int id in links.Select(x => x.IdDocument).Distinct())
                                {
                                    // An HQL delete by id removes the Document row after its links
                                    // are gone.
                                    session.Delete(string.Format("FROM Document ED WHERE ED.Id = {0}", id));
                                }
                            }

                            // Things of the contract that point at this alienation are cleared
                            // before the alienation event is deleted.
                            if (item is Alienation)
                            {
                                foreach (var thing in contract.Things)
                                {
                                    thing.IdAlienation = null;
                                }
                                session.Update(contract);
                            }

                            // Contract events also remove their payment schedule and clean up
                            // their things before the event itself is deleted.
                            if (item is Contract)
                            {
                                session.Delete(string.Format("FROM Schedule S WHERE S.IdContract = {0}", item.IdContract));

                                var things = ((Contract) item).Things;
                                // Picture ids are collected before the loop below clears
                                // IdPicture, which would otherwise lose them.
                                var pictures = things
                                    .Where(x => x.IdPicture.HasValue)
                                    .Select(x => x.IdPicture)
                                    .ToList();

                                foreach (var thing in things)
                                {
                                    // SaveSummary is called for each thing only when the earliest
                                    // event is an Internal contract with IdStore 2.
                                    if (contract is Internal && (contract as Internal).IdStore == 2)
                                    {
                                        SaveSummary(session, thing);
                                    }

                                    thing.IdAlienation = null;

                                    // Each of the three auction slots is deleted only when it is
                                    // set.
                                    if (thing.Auction1 != null)
                                    {
                                        session.Delete(thing.Auction1);
                                    }

                                    if (thing.Auction2 != null)
                                    {
                                        session.Delete(thing.Auction2);
                                    }

                                    if (thing.Auction3 != null)
                                    {
                                        session.Delete(thing.Auction3);
                                    }

                                    if (thing.IdPicture != null)
                                    {
                                        thing.IdPicture = null;
                                    }
                                }

                                // Clearing IdContract and flushing puts the cleared picture and
                                // alienation references in the database before the picture query
                                // below runs.
                                item.IdContract = null;
                                session.Update(item);
                                session.Flush();

                                foreach (var pictureId in pictures)
                                {
                                    // isUnique is true when some Thing still references the
                                    // picture.
                                    var isUnique = session.Query<Thing>().Any(x => x.IdPicture == pictureId);
                                    // The picture row is deleted only when no Thing references it
                                    // any more, so a picture shared with another thing is kept.
                                    if (!isUnique)
                                    {
                                        session.Delete(string.Format("FROM ThingPicture TP WHERE TP.Id = {0}", pictureId));
                                    }
                                }

                                if (item is Loan)
                                {
                                    var loan = item as Loan;
                                    // The log entry uses the company of the earliest event and the
                                    // caller's userSymbol, with the number, date and amount of the
                                    // contract being deleted.
                                    session.Save(new EventsLog(contract.IdCompany, userSymbol,
                                        string.Format("Usunięcie umowy pożyczki: {0}, z dnia: {1:d}, na kwotę: {2:C}",
                                                      loan.ContractNo, item.Date, loan.Amount)));
                                }
                                else if (item is Purchase)
                                {
                                    var purchase = item as Purchase;
                                    session.Save(new EventsLog(contract.IdCompany, userSymbol,
                                        string.Format("Usunięcie umowy kupna-sprzedaży: {0}, z dnia: {1:d}, na kwotę: {2:C}",
                                                      purchase.ContractNo, item.Date, purchase.Amount)));
                                }

                                // Internal is tested with a separate if, not chained to the Loan
                                // and Purchase branches.
                                if (item is Internal)
                                {
                                    var repurchase = item as Internal;
                                    session.Save(new EventsLog(contract.IdCompany, userSymbol,
                                        string.Format("Usunięcie przyjęcia wewnętrznego towaru: {0}, z dnia {1:d}, na kwotę: {2:C}",
                                                      repurchase.ContractNo, item.Date, repurchase.Amount)));
                                }
                            }

                            // Every event in the log is deleted; because of the descending order,
                            // the contract event with the smallest Id is deleted last.
                            session.Delete(item);
                        }

                        #endregion

                        // Unlinking, document and schedule removal and all event deletions are
                        // committed together.
                        transaction.Commit();
                    }
                }
            },
            "Błąd podczas usuwania danych!");
        }
    }
}
