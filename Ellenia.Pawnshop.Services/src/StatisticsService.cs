/*
 * Builds pawnshop report figures by running grouped NHibernate Criteria queries over database
 * views and shaping the rows into dictionaries, lists or a single summary object. Each public
 * method opens its own short-lived session, applies the caller's filter criteria through
 * CriteriaBuilder, adds projections, and wraps the work in HandleException together with an error
 * message. Contract counts are grouped by status, by weekday or by hour. Payment and purchase
 * statistics go through one generic helper that appends a totals row. The cash commitment combines
 * loan balances from the query with inventory values and a balance taken from two other services.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.SqlCommand;
using NHibernate.Transform;
using Ellenia.Core.Services;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using ICriterion = Ellenia.Core.Services.Model.Criteria.ICriterion;

namespace Ellenia.Pawnshop.Services 
{
    public class StatisticsService : BaseManager, IStatisticsService, IDataLoaderService
    {
        #region Services

        /// <summary>
        /// Counts contracts of one type per status and returns every known status label, with zero
        /// for any status the query returned no rows for.
        /// </summary>
        public IDictionary<string, int> GetContractCountPerStates(ContractType type, IList<ICriterion> filter)
        {
            return HandleException(
                delegate()
                {
                    using (ISession session = SessionFactory.OpenSession())
                    {
                        var criteria = session.CreateCriteria(typeof(ContractCountStatisticsView));

                        foreach (var criterion in filter)
                            criteria.Add(CriteriaBuilder.Create(criterion));

                        criteria.Add(Restrictions.Eq("ContractType", type));

                        criteria.SetProjection(
                            Projections.ProjectionList()
                                .Add(Projections.GroupProperty("Status"))
                                .Add(Projections.Count("Id")));

                        // Contracts that are not loans use a fixed map of six status codes to
                        // labels. Loans use Contract.Statuses without the New status. The integer
                        // keys must match the values stored in the view's Status column.
                        var statuses = type != ContractType.Loan ? new Dictionary<int, string> { { 1, "<brak>" }, { 8, "Bieżąca" }, { 2, "Zaległa" }, { 7, "Odkupiona" }, { 6, "Rozwiązana" }, { 4, "Przejęta" } } : Contract.Statuses.Where(x => x.Key != ContractStatus.New).ToDictionary(x => x.Key, y => y.Value);

                        // Seeds each label with zero so that statuses with no contracts still
                        // appear in the result.
                        var dictionaryStatuses = statuses.ToDictionary(k => k.Value, v => 0);

                        foreach (IList result in criteria.List())
                        {
                            var status = Convert.ToInt32(result[0]);
                            var count = Convert.ToInt32(result[1]);
                            // Maps each grouped status code to its label through the map above, so
                            // a code that is not in the map makes this indexer throw.
                            dictionaryStatuses[statuses[status]] = count;
                        }

                        return dictionaryStatuses;
                    }
                }, "Błąd podczas odczytu pożyczek!");
        }

        /// <summary>
        /// Counts contracts per weekday. The result always holds the seven seeded day labels,
        /// starting from Monday.
        /// </summary>
        public IDictionary<string, int> GetContractCountPerDayOfWeek(ContractType type, IList<ICriterion> filter)
        {
            return HandleException(
                delegate()
                {
                    using (ISession session = SessionFactory.OpenSession())
                    {
                        var criteria = session.CreateCriteria(typeof(ContractCountStatisticsView));

                        foreach (var criterion in filter)
                            criteria.Add(CriteriaBuilder.Create(criterion));

                        criteria.Add(Restrictions.Eq("ContractType", type));

                        criteria.SetProjection(
                            Projections.ProjectionList()
                                .Add(Projections.GroupProperty("DayOfWeek"))
                                .Add(Projections.Count("Id")));

                        var dictionaryStatuses = new Dictionary<string, int> { { "Poniedziałek", 0 }, { "Wtorek", 0 }, { "Środa", 0 }, { "Czwartek", 0 }, { "Piątek", 0 }, { "Sobota", 0 }, { "Niedziela", 0 } };

                        var result = criteria.List();
                        // Lookup by the numeric weekday the view returns, with 1 meaning Sunday
                        // and 7 meaning Saturday. Index 0 is padding, so a stored 2 becomes
                        // "Poniedziałek". A stored 0 would add an extra empty-string key.
                        var dayOfWeeks = new[] { "", "Niedziela", "Poniedziałek", "Wtorek", "Środa", "Czwartek", "Piątek", "Sobota" };
                        foreach (IList properties in result)
                        {
                            var dayOfWeek = dayOfWeeks[Convert.ToInt32(properties[0])];
                            var count = Convert.ToInt32(properties[1]);
                            dictionaryStatuses[dayOfWeek] = count;
                        }

                        return dictionaryStatuses;
                    }
                }, "Błąd podczas odczytu danych umów!");
        }

        /// <summary>
        /// Counts contracts per hour of the day and returns only the hours that have rows, in
        /// ascending order.
        /// </summary>
        public IDictionary<string, int> GetContractCountPerHours(ContractType type, IList<ICriterion> filter)
        {
            return HandleException(
                delegate()
                {
                    using (ISession session = SessionFactory.OpenSession())
                    {
                        var criteria = session.CreateCriteria(typeof(ContractCountStatisticsView));

                        foreach (var criterion in filter)
                            criteria.Add(CriteriaBuilder.Create(criterion));

                        criteria.Add(Restrictions.Eq("ContractType", type));
                        // Rows with no hour are excluded, because the Convert.ToInt32 call below
                        // would otherwise receive a null group value.
                        criteria.Add(Restrictions.IsNotNull("Hour"));

                        criteria.SetProjection(
                            Projections.ProjectionList()
                                .Add(Projections.GroupProperty("Hour"))
                                .Add(Projections.Count("Id")));

                        // Sorting in the query fixes the order in which keys are inserted, so
                        // enumeration usually follows the hours, although Dictionary does not
                        // guarantee order.
                        criteria.AddOrder(Order.Asc("Hour"));

                        var resultDictionary = new Dictionary<string, int>();

                        foreach (IList properties in criteria.List())
                        {
                            var hour = Convert.ToInt32(properties[0]);
                            var count = Convert.ToInt32(properties[1]);
                            // A key covers a one-hour range, so hour 9 becomes "9-10". Grouping
                            // makes each hour unique, which keeps Add from meeting a duplicate
                            // key.
                            resultDictionary.Add(string.Format("{0}-{1}", hour, hour + 1), count);
                        }

                        return resultDictionary;
                    }
                }, "Błąd podczas odczytu danych umów!");
        }

        public IList<Statisticts> GetLoansPaymentsPerDay(IList<ICriterion> filter)
        {
            return GetStatisticts<LoansPaymentsPerDay>(filter);
        }

        public IList<Statisticts> GetLoansPaymentsPerMonth(IList<ICriterion> filter)
        {
            return GetStatisticts<LoansPaymentsPerMonth>(filter);
        }

        public IList<Statisticts> GetPurchasesSalesPerDay(IList<ICriterion> filter)
        {
            return GetStatisticts<PurchasesSalesPerDay>(filter);
        }

        public IList<Statisticts> GetPurchasesSalesPerMonth(IList<ICriterion> filter)
        {
            return GetStatisticts<PurchasesSalesPerMonth>(filter);
        }

        /// <summary>
        /// Loads every row of the statistics view T that matches the filter. It then reuses the
        /// same criteria with a sum projection to build one extra row that totals all six measures,
        /// and returns everything sorted by Date.
        /// </summary>
        private IList<Statisticts> GetStatisticts<T>(IList<ICriterion> filter) where T : Statisticts
        {
            return HandleException(
                delegate()
                    {
                        using (ISession session = SessionFactory.OpenSession())
                        {
                            var criteria = session.CreateCriteria<T>();
                            foreach (var criterion in filter)
                                criteria.Add(CriteriaBuilder.Create(criterion));
                            // The detail rows must be listed before the projection is set, because
                            // SetProjection changes what later queries on this criteria return.
                            var result = criteria.List<T>();
                            
                            criteria.SetProjection(Projections.ProjectionList()
                                .Add(Projections.Sum("Count1"), "Count1")
                                .Add(Projections.Sum("Amount1"), "Amount1")
                                .Add(Projections.Sum("Costs1"), "Costs1")
                                .Add(Projections.Sum("Count2"), "Count2")
                                .Add(Projections.Sum("Amount2"), "Amount2")
                                .Add(Projections.Sum("Costs2"), "Costs2"));

                            // AliasToBean fills a new T from the aliases, which match T's property
                            // names. Date is not projected, so it stays at its default value in
                            // the totals row.
                            criteria.SetResultTransformer(Transformers.AliasToBean<T>());
                            result.Add(criteria.UniqueResult<T>());

                            // Sorting by Date puts the totals row at whichever position its
                            // default Date falls, usually first when that default is the minimum
                            // date.
                            return result.Cast<Statisticts>().OrderBy(x => x.Date).ToList();
                        }
                    }, "Błąd podczas odczytu danych!");
        }

        /// <summary>
        /// Builds the company's position at the end of the given day. It covers outstanding current
        /// and overdue loans, the estimated inventory value in three item states, and the cash
        /// balance.
        /// </summary>
        public Commitment GetCashCommitment(DateTime date, int idCompany)
        {
            return HandleException(
                delegate()
                {
                    using (ISession session = SessionFactory.OpenSession())
                    {
                        var criteria = session.CreateCriteria(typeof(CommitmentView));
                        criteria.Add(Restrictions.Eq("IdCompany", idCompany));
                        // Lt with the next day keeps every entry dated on the given day, including
                        // those with a time part.
                        criteria.Add(Restrictions.Lt("Date", date.AddDays(1)));
                        // Keeps contracts that are still current, or whose status changed only
                        // after the given day, so they still counted as open on that day.
                        criteria.Add(Restrictions.Or(Restrictions.Eq("Status", ContractStatus.Current), Restrictions.Ge("StatusDate", date.AddDays(1))));
                        // Groups the entries per contract, due date and status date, and sums
                        // Amount and Paid. The status is recomputed for the report date: a due
                        // date on or after that date counts as Current, and any earlier one counts
                        // as Overdue.
                        criteria.SetProjection(Projections.ProjectionList()
                            .Add(Projections.Max<CommitmentView>(x => x.Id), "Id")
                            .Add(Projections.Group<CommitmentView>(x => x.IdContract), "IdContract")
                            .Add(Projections.Max<CommitmentView>(x => x.Date), "Date")
                            .Add(Projections.Group<CommitmentView>(x => x.DueDate), "DueDate")
                            .Add(Projections.Group<CommitmentView>(x => x.StatusDate), "StatusDate")
                            .Add(Projections.Sum<CommitmentView>(x => x.Amount), "Amount")
                            .Add(Projections.Sum<CommitmentView>(x => x.Paid), "Paid")
                            .Add(Projections.Conditional(
                                Restrictions.Ge("DueDate", date), 
                                Projections.Constant(ContractStatus.Current),
                                Projections.Constant(ContractStatus.Overdue)), "Status")
                        );
                        criteria.SetResultTransformer(Transformers.AliasToBean(typeof(CommitmentView)));
                        var result = criteria.List<CommitmentView>();

                        // Takes the inventory as of the date, keeps three item statuses and sums
                        // each status's estimated values. Each value is rounded to two decimals,
                        // away from zero, before summing, so 1.005 adds 1.01.
                        var list2 = new List<CommitmentView>(new StoreService().GetInventoryView(date, idCompany)
                            .Where(x => new[] { ItemStatus.New, ItemStatus.Alienated, ItemStatus.Buyout }.Contains(x.Status)).GroupBy(x => x.Status).Select(x => new CommitmentView { Status = x.Key, Amount = x.Sum(y => Math.Round(y.EstimatedTotalValue, 2, MidpointRounding.AwayFromZero)) }));

                        var state = new EventsService().GetBalance(date, idCompany);

                        return new Commitment
                            {
                                LoansCurrent = result.Where(x => x.Status == ContractStatus.Current).Sum(x => x.Amount - x.Paid),
                                LoansOverdue = result.Where(x => x.Status == ContractStatus.Overdue).Sum(x => x.Amount - x.Paid),
                                ThingsAlienations = list2.Where(x => x.Status == ItemStatus.Alienated).Sum(x => x.Amount),
                                ThingsInputs = list2.Where(x => x.Status == ItemStatus.Buyout).Sum(x => x.Amount),
                                ThingsPurchases = list2.Where(x => x.Status == ItemStatus.New).Sum(x => x.Amount),

                                CashState = state
                            };
                    }
                }, "Błąd podczas odczytu danych!");

        }

        /// <summary>
        /// Sums sales history per category, trial and unit, applies the caller's ordering, and
        /// appends a totals row when any rows exist.
        /// </summary>
        public IList<SalesByCategory> GetSalesByCategory(IList<ICriterion> filter, IList<Ellenia.Core.Services.Model.Criteria.Order> order)
        {
            return HandleException(
                delegate()
                {
                    using (ISession session = SessionFactory.OpenSession())
                    {
                        var criteria = session.CreateCriteria(typeof(StoreHistoryView));
                        foreach (var criterion in filter)
                            criteria.Add(CriteriaBuilder.Create(criterion));

                        criteria.SetProjection(Projections.ProjectionList()
                            .Add(Projections.Group<StoreHistoryView>(x => x.Category), "Category")
                            .Add(Projections.Group<StoreHistoryView>(x => x.CategoryDescription), "CategoryDescription")
                            .Add(Projections.Group<StoreHistoryView>(x => x.Trial), "Trial")
                            .Add(Projections.Group<StoreHistoryView>(x => x.Unit), "Unit")
                            .Add(Projections.Sum<StoreHistoryView>(x => x.Quantity), "Quantity")
                            .Add(Projections.Sum<StoreHistoryView>(x => x.AlienationTotalValue), "AlienationTotalValue")
                            .Add(Projections.Sum<StoreHistoryView>(x => x.SaleTotalValue), "SaleTotalValue")
                            .Add(Projections.Sum<StoreHistoryView>(x => x.Profit), "Profit"));

                        // Aliases must match SalesByCategory property names for AliasToBean to
                        // fill them.
                        criteria.SetResultTransformer(Transformers.AliasToBean(typeof(SalesByCategory)));

                        // Ordering is added after the projection, so it should refer to the
                        // projected aliases.
                        foreach (var criterion in order)
                            criteria.AddOrder(CriteriaBuilder.Create(criterion));

                        var result = criteria.List<SalesByCategory>();

                        // The totals row sums only the three value columns. Quantity, Category,
                        // Trial and Unit are left at their defaults, because quantities in
                        // different units cannot simply be added.
                        if (result.Count() > 0)
                            result.Add(new SalesByCategory { CategoryDescription = "Ł Ą C Z N I E:", AlienationTotalValue = result.Sum(x => x.AlienationTotalValue), SaleTotalValue = result.Sum(x => x.SaleTotalValue), Profit = result.Sum(x => x.Profit) });

                        return result;
                    }
                }, "Błąd podczas odczytu danych!");
        }
        #endregion
    }
}
