/*
 * Deletes one contract event and rolls back what it did to the contract, all in one session and
 * one transaction. It loads the event and any payment linked to a prolongation, repurchase term or
 * refund. For prolongations, repurchase terms and charges it also finds the newest other event of
 * the same kind, which gives the value to restore. It collects the document links of the event and
 * payment before the transaction opens. Inside the transaction it resets contract status, thing
 * statuses, dates or monit days by event type, then deletes the documents, the event and the
 * payment, logs each deletion through SaveDeleteLog, and commits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Services;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using NHibernate;
using NHibernate.Criterion;
using Ellenia.Core.Services.Model.Extensions;

namespace Ellenia.Pawnshop.Services
{
    public partial class EventsService : BaseManager, IEventsService
    {
        public void DeleteContractEvent(int idEvent, string userSymbol)
        {
            HandleException(() =>
            {
                using (ISession session = SessionFactory.OpenSession())
                {
                    Event e = session.Get<Event>(idEvent);
                    // An unknown id stops here, before any query or change is made.
                    if (e == null) throw new Exception("Nieprawidłowy identyfikator operacji!");
                    Contract contract = session.Get<Contract>(e.IdContract);

                    Prolongate prolongate = null;
                    Event payment = null;
                    if (e is Prolongate)
                    {
                        int? idRelatedPayment = (e as Prolongate).IdRelatedPayment;
                        if (idRelatedPayment.HasValue) payment = session.Get<Event>(idRelatedPayment.Value);

                        // The newest other prolongation on the contract, taken as the one with the
                        // highest Id. Only the deleted event is excluded, so with prolongations
                        // 10, 14 and 17, deleting 17 restores the due date of 14, and deleting 14
                        // restores that of 17. With no other prolongation the result is null and
                        // the start due date is used.
                        var prcrit = session.CreateCriteria(typeof(Prolongate));
                        prcrit.Add(Restrictions.Eq("IdContract", e.IdContract));
                        prcrit.Add(Restrictions.Not(Restrictions.Eq("Id", e.Id)));
                        prcrit.AddOrder(Order.Desc("Id"));
                        prcrit.SetMaxResults(1);
                        prolongate = prcrit.UniqueResult<Prolongate>();
                    }

                    RepurchaseTerm repurchaseTerm = null;
                    if (e is RepurchaseTerm)
                    {
                        int? idRelatedPayment = (e as RepurchaseTerm).IdRelatedPayment;
                        if (idRelatedPayment.HasValue)  payment = session.Get<Event>(idRelatedPayment.Value);

                        // Same lookup for repurchase terms; its DueDate becomes the restored
                        // redemption date.
                        var rtcrit = session.CreateCriteria(typeof(RepurchaseTerm));
                        rtcrit.Add(Restrictions.Eq("IdContract", e.IdContract));
                        rtcrit.Add(Restrictions.Not(Restrictions.Eq("Id", e.Id)));
                        rtcrit.AddOrder(Order.Desc("Id"));
                        rtcrit.SetMaxResults(1);
                        repurchaseTerm = rtcrit.UniqueResult<RepurchaseTerm>();
                    }

                    if (e is Refund)
                    {
                        int? idRelatedPayment = (e as Refund).IdRelatedPayment;
                        if (idRelatedPayment.HasValue) payment = session.Get<Event>(idRelatedPayment.Value);
                    }

                    Charge charge = null;
                    if (e is Charge)
                    {
                        // The newest other charge supplies the overdue days to restore; with none,
                        // LastMonitDays becomes null.
                        var crcrit = session.CreateCriteria(typeof(Charge));
                        crcrit.Add(Restrictions.Eq("IdContract", e.IdContract));
                        crcrit.Add(Restrictions.Not(Restrictions.Eq("Id", e.Id)));
                        crcrit.AddOrder(Order.Desc("Id"));
                        crcrit.SetMaxResults(1);
                        charge = crcrit.UniqueResult<Charge>();
                    }

                    // Documents linked to the linked payment are collected too, because that
                    // payment is deleted together with the event.
                    ICriteria dcrit = session.CreateCriteria<EventDocument>();
                    if (payment != null) dcrit.Add(Restrictions.In("IdEvent", new[] { e.Id, payment.Id }));
                    else dcrit.Add(Restrictions.Eq("IdEvent", e.Id));
                    IList<EventDocument> documents = dcrit.List<EventDocument>();

                    using (ITransaction trans = session.BeginTransaction())
                    {
                        // A prolongation removed with its payment takes the payment branch below,
                        // which does not reach the due date; it is rolled back here.
                        if (e is Prolongate && payment != null) (contract as Loan).DueDate = prolongate != null ? prolongate.DueDate : (contract as Loan).StartDueDate;
                        // The payment branch runs when the event is a Payment or PurchasePayment,
                        // or when its linked payment is a Payment. In that case none of the
                        // type-specific branches below run.
                        if ((e is Payment) || (payment is Payment) || e is PurchasePayment)
                        {
                            // A loan with any returned or alienated thing goes to the archive
                            // instead of back to active.
                            bool archive = (contract is Loan && contract.Things.Any(x => x.Status.IsOneOf(ThingStatus.Returned, ThingStatus.Alienated)));
                            // Status is reset when the event is not a Payment (the null cast falls
                            // back to true), when it was the last payment, when the loan is of the
                            // auto type, or when archiving. For example, a non-last Payment on a
                            // non-auto loan with no returned things leaves status and things
                            // unchanged.
                            if (((e as Payment)?.LastPayment ?? true) | ((contract is Loan && ((contract as Loan).Type == LoanType.Auto))) || archive)
                            {
                                if (archive)
                                {
                                    contract.Status = ContractStatus.Archived;
                                }
                                else
                                {
                                    contract.Status = ContractStatus.Active;
                                    foreach (Thing t in contract.Things)
                                    {
                                        if (contract is Loan)
                                        {
                                            t.Status = ThingStatus.Pledged;
                                        }
                                        else
                                        {
                                            Purchase purchase = contract as Purchase;
                                            if (purchase != null)
                                            {
                                                // Purchase things go back by purchase type:
                                                // reliquidation to stored, resale to reserved, any
                                                // other type to sold.
                                                t.Status = purchase.Type == PurchaseType.Reliquidation ? ThingStatus.Stored : purchase.Type == PurchaseType.Resale ? ThingStatus.Reserved : ThingStatus.Sold;
                                            }
                                        }
                                    }
                                }
                            }

                            Payment en = e as Payment;
                            // When the payment remembers the earlier installment date, that date
                            // becomes the next installment date. Every installment dated on or
                            // after it is marked unpaid again, so with a restored date in March,
                            // the March and April installments both become unpaid.
                            if (en?.PrevInstallmentDate != null)
                            {
                                Loan loan = contract as Loan;
                                loan.NextInstallmentDate = en.PrevInstallmentDate;
                                foreach (Installment installment in loan.Installments)
                                {
                                    if (installment.Date >= loan.NextInstallmentDate) installment.Status = InstallmentStatus.Unpaid;
                                }
                            }
                            session.Update(contract);
                        }
                        else
                        {
                            if (e is Alienation)
                            {
                                // Undoing an alienation reactivates the contract and detaches
                                // every thing from it. Loan things also get back their previous
                                // alienation value.
                                contract.Status = ContractStatus.Active;
                                foreach (Thing t in contract.Things)
                                {
                                    t.IdAlienation = null;
                                    if (contract is Loan)
                                    {
                                        t.Status = ThingStatus.Pledged;
                                        t.AlienationValue = t.PrevAlienationValue;
                                    }
                                    else
                                    {
                                        Purchase purchase = contract as Purchase;
                                        if (purchase != null)
                                        {
                                            t.Status = purchase.Type == PurchaseType.Reliquidation ? ThingStatus.Stored : purchase.Type == PurchaseType.Resale ? ThingStatus.Reserved : ThingStatus.Sold;
                                        }
                                    }
                                }
                                session.Update(contract);
                            }
                            else if (e is Prolongate)
                            {
                                Loan loan = contract as Loan;
                                // Restores the due date from the newest remaining prolongation, or
                                // the start due date if none is left.
                                loan.DueDate = prolongate != null ? prolongate.DueDate : loan.StartDueDate;
                                session.Update(loan);
                            }
                            else if (e is RepurchaseTerm)
                            {
                                Purchase purchase = contract as Purchase;
                                // The cast gives both branches of the conditional one type.
                                purchase.RedemptionDate = repurchaseTerm != null ? (DateTime?)repurchaseTerm.DueDate : purchase.StartRedemptionDate;
                                session.Update(purchase);
                            }
                            else if (e is Charge)
                            {
                                Loan loan = contract as Loan;
                                loan.LastMonitDays = charge?.OverdueDays;
                                session.Update(loan);
                            }
                            else if (e is Refund)
                            {
                                // Deleting a refund archives the contract.
                                contract.Status = ContractStatus.Archived;
                                session.Update(contract);
                            }
                        }

                        // Link rows are deleted first, then each distinct document once. This way
                        // a document shared by the event and its payment is not deleted twice.
                        foreach (EventDocument doc in documents)
                        {
                            session.Delete(doc);
                        }
                        foreach (int idd in documents.Select(x => x.IdDocument).Distinct())
                        {
                            session.Delete($"FROM Document ED WHERE ED.Id = {idd}");
                        }

                        // The event and its linked payment are each deleted and logged separately.
                        session.Delete(e);
                        SaveDeleteLog(session, contract, e, userSymbol);

                        if (payment != null)
                        {
                            session.Delete(payment);
                            SaveDeleteLog(session, contract, payment, userSymbol);
                        }

                        // Nothing is written unless this commit is reached. If an exception occurs
                        // earlier, the transaction is disposed without a commit and its changes
                        // are dropped.
                        trans.Commit();
                    }

                }
            }, "Wystąpił błąd podczas próby usunięcia operacji!");
        }
    }
}
