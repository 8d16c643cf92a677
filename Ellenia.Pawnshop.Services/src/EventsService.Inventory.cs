/*
 * Builds the pawnshop's inventory, customer-summary and contract-count reports for EventsService,
 * and adds small data helpers. The two inventory methods take item rows from StoreService, fold
 * them into one row per contract and append a grand-total row. Customer and contract summaries
 * query CustomerContractView through short-lived NHibernate sessions, most of them wrapped in
 * HandleException with an error message. The private helpers count open contracts per status, save
 * or delete a thing auction in the caller's session, and build an SMS sender from company
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Services;
using Ellenia.Core.Services.Helpers;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using System.Threading.Tasks;
using log4net;
using System.Collections.Concurrent;
using Order = Ellenia.Core.Services.Model.Criteria.Order;
using ICriterion = Ellenia.Core.Services.Model.Criteria.ICriterion;


namespace Ellenia.Pawnshop.Services
{
    public partial class EventsService : BaseManager, IEventsService, IDataLoaderService
    {
        public IList<PurchaseInventoryView> GetPurchaseInventoryView(DateTime date, IList<ICriterion> filter)
        {
            // A new StoreService is created on each call; rows are ordered by InDate then
            // IdContract, and GroupBy keeps the order in which keys first appear, so contracts
            // come out in date order.
            var storeService = new StoreService();
            var order = new List<Order>{ Order.Asc("InDate"), Order.Asc("IdContract") };
            var result = storeService.GetInventoryView(date, filter, order, false)
                .GroupBy(x => x.IdContract, (x, y) =>
                {
                    // Header fields are taken from the first item of each contract; all items of
                    // one contract are expected to share them.
                    var first = y.First();
                    return new PurchaseInventoryView
                    {
                        ContractId = x,
                        ContractNo = first.ContractNo,
                        Date = first.InDate,
                        Customer = first.Customer,
                        Address = first.Address,
                        Amount = y.Sum(t=> Math.Round(t.AlienationTotalValue.GetValueOrDefault(), 2, MidpointRounding.AwayFromZero)),
                        Things = string.Join(Environment.NewLine, y.Select(t => string.Format("{0} {1} o łącznej wartości {2:N2} zł", t.Description, t.QuantityDescription, t.AlienationTotalValue)))
                    };
                }).ToList();

            // The summary row is added only when there is at least one contract. Its Amount sums
            // the already-rounded per-contract amounts, and its other fields stay at their
            // defaults.
            if (result.Any())
            {
                result.Add(new PurchaseInventoryView
                {
                    Customer = "Ł Ą C Z N I E:",
                    Amount = result.Sum(i => i.Amount)
                });
            }

            return result;
        }

        /// <summary>
        /// Same grouping as GetPurchaseInventoryView, but carries two sets of values per contract:
        /// the estimated value in Amount and Things, and the alienation value in AlienationAmount
        /// and AlienationThings.
        /// </summary>
        public IList<LoanInventoryView> GetLoanInventoryView(DateTime date, IList<ICriterion> filter)
        {
            var storeService = new StoreService();
            var order = new List<Order> { Order.Asc("InDate"), Order.Asc("IdContract") };
            var result = storeService.GetInventoryView(date, filter, order, false)
                .GroupBy(x => x.IdContract, (x, y) =>
                {
                    var first = y.First();
                    return new LoanInventoryView
                    {
                        ContractId = x,
                        ContractNo = first.ContractNo,
                        Date = first.InDate,
                        Customer = first.Customer,
                        Address = first.Address,
                        Amount = y.Sum(t=> Math.Round(t.EstimatedTotalValue, 2, MidpointRounding.AwayFromZero)),
                        AlienationAmount = y.Sum(t=> Math.Round(t.AlienationTotalValue.GetValueOrDefault(), 2, MidpointRounding.AwayFromZero)),
                        Things = string.Join(Environment.NewLine, y.Select(t => string.Format("{0} {1} o łącznej wartości {2:N2} zł", t.Description, t.QuantityDescription, t.EstimatedTotalValue))),
                        AlienationThings = string.Join(Environment.NewLine, y.Select(t => string.Format("{0} {1} o łącznej wartości {2:N2} zł", t.Description, t.QuantityDescription, t.AlienationTotalValue)))
                    };
                }).ToList();

            if (result.Any())
            {
                // The summary row totals both columns separately, so a report with contracts of
                // 100 and 50 estimated and 80 and 0 alienated ends with 150 and 80.
                result.Add(new LoanInventoryView
                {
                    Customer = "Ł Ą C Z N I E:",
                    Amount = result.Sum(i => i.Amount),
                    AlienationAmount = result.Sum(i => i.AlienationAmount)
                });
            }

            return result;
        }

        /// <summary>
        /// Returns one row per contract type and status for a customer, with the counts, summed
        /// amounts and charges, and the earliest due date. An idCompany of 0 means all companies.
        /// </summary>
        public IList<CustomerContractState> GetCustomerContractState(int idCustomer, int idCompany)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    var criteria = session.CreateCriteria<CustomerContractView>();
                    criteria.Add(Restrictions.Eq("IdCustomer", idCustomer));
                    if (idCompany!=0)
                    {
                        criteria.Add(Restrictions.Eq("IdCompany", idCompany));
                    }

                    var views = criteria.List<CustomerContractView>();
                    var contracts = new List<CustomerContractState>();

                    // Histories are fetched in parallel. Views of any type other than Loan or
                    // Purchase are skipped.
                    Parallel.ForEach(views, (i) =>
                    {
                        switch (i.ContractType)
                        {
                            case ContractType.Loan:
                                var history1 = GetLoanHistory(i.Id);
                                // List<T> is not thread-safe, so every Add from the parallel loop
                                // takes a lock on the list itself.
                                lock (contracts)
                                {
                                    contracts.Add(new CustomerContractState
                                    {
                                        ContractType = i.ContractType,
                                        Status = history1.Contract.Status,
                                        DueDate = history1.Loan.DueDate,
                                        Charge = history1.State.TotalCosts.ToPay,
                                        Amount = history1.State.Amount.ToPay
                                    });
                                }
                                break;
                            case ContractType.Purchase:
                                var history2 = GetPurchaseHistory(i.Id);
                                lock (contracts)
                                {
                                    contracts.Add(new CustomerContractState
                                    {
                                        ContractType = i.ContractType,
                                        Status = history2.Contract.Status,
                                        DueDate = history2.Purchase.RedemptionDate.Value,
                                        Charge = history2.ChargeToPay,
                                        Amount = history2.AmountToPay
                                    });
                                }
                                break;
                        }
                    });

                    // Order from the parallel loop is unpredictable, but grouping removes its
                    // effect. For example, two current loans of 100 and 50 become one row with
                    // Amount 150, Count 2 and the earlier DueDate.
                    return contracts.GroupBy(x => new { x.ContractType, x.Status }, (x, y) => new CustomerContractState
                    {
                        ContractType = x.ContractType,
                        Status = x.Status,
                        Amount = y.Sum(z => z.Amount),
                        Charge = y.Sum(z => z.Charge),
                        DueDate = y.Min(z => z.DueDate),
                        Count = y.Count()
                    }).ToList();
                }
            }, "Błąd podczas pobierania danych umów");
        }

        /// <summary>
        /// Returns a loader for Loan or Purchase contracts and null for any other type, so callers
        /// must check the result.
        /// </summary>
        public IDataViewLoader GetContractPrintViewLoader(ContractType type)
        {
            if (type == ContractType.Loan)
            {
                return new LoanPrintViewLoader(SessionFactory, this);
            }
            if (type == ContractType.Purchase)
            {
                return new PurchasePrintViewLoader(SessionFactory, this);
            }

            return null;
        }

        /// <summary>
        /// True when a record with the given company, external number and source point exists. When
        /// no row matches, the projection yields the int default 0, which reads as false.
        /// </summary>
        public bool ExistsInternal(string fromPoint, string externalNo, int idCompany)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    return session.QueryOver<Internal>()
                        .Where(x => x.IdCompany == idCompany && x.ExternalNo == externalNo && x.FromPoint == fromPoint)
                        .Select(x => x.Id).Take(1).SingleOrDefault<int> () != 0;
                }
            }, "Błąd podczas pobierania danych!");
        }

        /// <summary>
        /// Counts the customer's other Loan and Purchase contracts in one company, excluding the
        /// contract with Id exclude. The query returns one row per type, subtype and status with a
        /// count.
        /// </summary>
        public ContractInfo GetContractInfo(int idCompany, int idCustomer, int exclude)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    var info = new ContractInfo { CustomerId = idCustomer};

                    var criteria = session.CreateCriteria<CustomerContractView>();
                    criteria.Add(Restrictions.Not(Restrictions.Eq("Id", exclude)));
                    criteria.Add(Restrictions.Eq("IdCompany", idCompany));
                    criteria.Add(Restrictions.Eq("IdCustomer", idCustomer));
                    criteria.Add(Restrictions.In("ContractType", new[] { ContractType.Loan, ContractType.Purchase }));

                    criteria.SetProjection(Projections.ProjectionList()
                        .Add(Projections.GroupProperty("ContractType"))
                        .Add(Projections.GroupProperty("ContractSubType"))
                        .Add(Projections.GroupProperty("Status"))
                        .Add(Projections.Count("Id")));

                    // Each row is an untyped list in projection order: type, subtype, status,
                    // count.
                    foreach (System.Collections.IList data in criteria.List())
                    {
                        var type = Convert.ToInt32(data[0]);
                        var subType = Convert.ToInt32(data[1]);
                        var status = Convert.ToInt32(data[2]);
                        var count = Convert.ToInt32(data[3]);

                        // Overdue contracts are counted whatever their type.
                        if (status == ContractStatus.Overdue)
                        {
                            info.OverdueContractCount += count;
                        }

                        if ((type == (int)ContractType.Loan) && (status == LoanStatus.Current))
                        {
                            info.CurrentContractCount += count;
                        }
                        else if ((type == (int)ContractType.Purchase))
                        {
                            //tu zmiana polegajaca na dodaniu do typu Skup status: Wykup zwlekajacy
                            if (status == PurchaseStatus.Current || (status == ContractStatus.Current && subType == PurchaseSubType.Refinance))
                            {
                                // A purchase counts as current when it has the purchase current
                                // status, or when it has the general current status with the
                                // Refinance subtype.
                                info.CurrentContractCount += count;
                            }
                        }

                    }

                    return info;
                }
            }, "Błąd podczas pobierania danych!");
        }

        /// <summary>
        /// True when the event has the highest Id among rows of its own runtime type in the given
        /// company.
        /// </summary>
        public bool IsLastEvent(int eventId, int idCompany)
        {
            using (var session = SessionFactory.OpenSession())
            {
                var @event = session.Get<Event>(eventId);

                // The criteria are built on the loaded object's type, so the maximum is taken only
                // over events of that same mapped type.
                var criteria = session.CreateCriteria(@event.GetType());

                criteria.Add(Restrictions.Eq("IdCompany", idCompany));
                criteria.SetProjection(Projections.Max("Id"));

                return criteria.UniqueResult<int>() == @event.Id;
            }
        }

        /// <summary>
        /// Summarises a company's purchases dated on or before date. It leaves out the listed
        /// statuses and purchases with no redemption date, and groups by Status and Prolonged with
        /// a count and a sum of Amount.
        /// </summary>
        private IList<ContractSummaryView> GetCurrentPurchases(DateTime date, int idCompany)
        {
            using (var session = SessionFactory.OpenSession())
            {
                var criteria = session.CreateCriteria(typeof(PurchaseView));

                criteria.Add(Restrictions.Eq("IdCompany", idCompany));

                criteria.Add(Restrictions.Not(Restrictions.In("Status", new[] { 7, 4, 6, 5 })));
                criteria.Add(Restrictions.Le("Date", date));
                criteria.Add(Restrictions.IsNotNull("RedemptionDate"));

                criteria.SetProjection(Projections.ProjectionList()
                    .Add(Projections.GroupProperty("Status"), "Status")
                    .Add(Projections.GroupProperty("Prolonged"), "Prolonged")
                    .Add(Projections.Count("Id"), "Count")
                    .Add(Projections.Sum("Amount"), "Amount"));

                // AliasToBean fills ContractSummaryView by alias, so the projection aliases must
                // match its property names.
                criteria.SetResultTransformer(Transformers.AliasToBean(typeof(ContractSummaryView)));

                return criteria.List<ContractSummaryView>();
            }
        }

        /// <summary>
        /// Loan version of GetCurrentPurchases. It excludes its own status list and has no
        /// redemption-date condition.
        /// </summary>
        private IList<ContractSummaryView> GetCurrentLoans(DateTime date, int idCompany)
        {
            using (var session = SessionFactory.OpenSession())
            {
                var criteria = session.CreateCriteria(typeof(LoanView));

                criteria.Add(Restrictions.Eq("IdCompany", idCompany));

                criteria.Add(Restrictions.Not(Restrictions.In("Status", new[] { 10, 11, 4, 6, 5 })));
                criteria.Add(Restrictions.Le("Date", date));

                criteria.SetProjection(Projections.ProjectionList()
                    .Add(Projections.GroupProperty("Status"), "Status")
                    .Add(Projections.GroupProperty("Prolonged"), "Prolonged")
                    .Add(Projections.Count("Id"), "Count")
                    .Add(Projections.Sum("Amount"), "Amount"));

                criteria.SetResultTransformer(Transformers.AliasToBean(typeof(ContractSummaryView)));

                return criteria.List<ContractSummaryView>();
            }
        }


        /// <summary>
        /// Works in the caller's session and does not flush or commit. A new item is saved.
        /// Otherwise an existing old item is deleted, and the method returns null. If both are
        /// null, nothing happens.
        /// </summary>
        private ThingAuction UpdateThingAuction(ISession session, ThingAuction oldItem, ThingAuction newItem)
        {
            if (newItem != null)
            {
                // When both items are present, only the new one is saved; the old one is left in
                // place.
                session.Save(newItem);
            }
            else if (oldItem != null)
            {
                session.Delete(oldItem);
            }

            return newItem;
        }

        /// <summary>
        /// Reads the SMS gateway settings for a company and passes them to SmsSenderManager.
        /// </summary>
        private ISmsSender GetSmsSender(int idCompany)
        {
            var configService = new ConfigurationService();
            var settings = configService.GetSettings(idCompany, KeyDescriptor.SmsGateway, KeyDescriptor.SmsParameter1, KeyDescriptor.SmsParameter2);

            // Both login parameters must be non-empty or an exception is thrown. The gateway value
            // itself is passed on without a check.
            if (String.IsNullOrEmpty(settings.SmsParameter1) || String.IsNullOrEmpty(settings.SmsParameter2))
            {
                throw new Exception("Ustaw parametry logowania dla bramki SMS");
            }

            return SmsSenderManager.GetSender(new SmsSettings
            {
                SmsGateway = settings.SmsGateway,
                SmsParameter1 = settings.SmsParameter1,
                SmsParameter2 = settings.SmsParameter2
            });
        }

        
    }
}
