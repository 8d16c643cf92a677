/*
 * Builds the company's automatic reminder entries and saves them. GenerateAutoTasks reads six
 * settings, keeps the enabled actions and, for each one, reads the latest ActionDate already
 * stored for that company and action, then hands it to that action's generator as lastDate. Each
 * generator counts matching rows in one NHibernate session and returns a Schedule dated today, or
 * null when the count is zero. All returned entries are saved in one transaction on the same
 * session. UpdateSchedule fills the contract id from a number before passing the entry to the base
 * class, and ScheduleTask pairs each action id with its setting and generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Services;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Pawnshop.Services.Helpers;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using NHibernate;
using NHibernate.Criterion;
using Expression=NHibernate.Criterion.Expression;

namespace Ellenia.Pawnshop.Services
{
    /// <summary>
    /// Builds the company's daily reminder entries, one per enabled action, from counts of matching
    /// contracts, customers or goods.
    /// </summary>
    public class ScheduleService : CoreScheduleService, IScheduleService
    {
        /// <summary>
        /// Runs the contract lookup only when a number is given. With a null number, the entry's
        /// existing IdContract is kept and the item goes straight to the base class.
        /// </summary>
        public override int UpdateSchedule(Schedule item, Number number)
        {
            if (number != null)
            {
                // A new EventsService is created on every call with a number. It is not shared
                // with the rest of this class.
                var evSvc = new EventsService();
                // The lookup is scoped by the entry's own IdCompany, so the same number can
                // resolve to different contracts for different companies.
                var idContract = evSvc.GetContractId(number, item.IdCompany);
                item.IdContract = idContract;
            }
            // The base call receives the item after IdContract has been set. It also receives the
            // original number.
            return base.UpdateSchedule(item, number);
        }

        /// <summary>
        /// Each action id is matched to its own setting and generator; an action whose setting is
        /// ScheduleDays.None is dropped before any query runs.
        /// </summary>
        public void GenerateAutoTasks(int idCompany)
        {
            // The whole run is passed to HandleException as one delegate, together with the
            // message text given below it.
            HandleException(() =>
                                {
                                   var svc = new ConfigurationService();
                                    // The setting ids requested here, 101 to 107 without 104,
                                    // match the action ids of the six tasks built below.
                                    var settings =
                                        svc.GetSettings(idCompany, 101, 102, 103, 105, 106, 107);

                                    // Written as 0101 and so on, the ids are ordinary decimal
                                    // literals equal to 101 to 107. They therefore match the
                                    // ActionId each generator stores and the ActionId that the Max
                                    // query below filters on. Disabled actions are removed here,
                                    // so their generators are never called and no query runs for
                                    // them.
                                    var tasks = new[]
                                                    {
                                                        new ScheduleTask(0101, settings.SchedulerPaymentDeadline, GetPaymentDeadlineSchedule),
                                                        new ScheduleTask(0102, settings.SchedulerRedemptionDeadline, GetRedemptionDeadlineSchedule),
                                                        new ScheduleTask(0103, settings.SchedulerPccDeadline, GetPccDeadlineSchedule),
                                                        new ScheduleTask(0105, settings.SchedulerCustomerDayOfBirth, GetCustomerDayOfBirthSchedule),
                                                        new ScheduleTask(0106, settings.SchedulerSaleRefundDeadline, GetSaleRefundSchedule),
                                                        new ScheduleTask(0107, settings.SchedulerAuctionDeadline, GetAuctionDeadlineSchedule)
                                                    }.Where(x => x.ScheduleDays != ScheduleDays.None).ToList();

                                    // One session serves every Max query, every count query and
                                    // the final save, and it is disposed when the run ends.
                                    using (var session = SessionFactory.OpenSession())
                                    {
                                        var schedules = new List<Schedule>();

                                        foreach (var task in tasks)
                                        {
                                            var idAction = task.IdAction;
                                            // A fresh criteria is built for each task. Its filters
                                            // and projection therefore never carry over from one
                                            // action to the next.
                                            var crit = session.CreateCriteria<Schedule>();
                                            crit
                                                .Add(Expression.Eq("IdCompany", idCompany))
                                                .Add(Expression.Eq("ActionId",
                                                                   idAction));

                                            // Max over no rows yields null, which is why the
                                            // result below is read as a nullable DateTime.
                                            crit.SetProjection(Projections.Max("ActionDate"));

                                            // The latest ActionDate already saved for this action
                                            // marks where the previous run stopped, so the next
                                            // window starts the day after it. With no earlier
                                            // entry, yesterday is used, which makes the window
                                            // start today.
                                            var lastDate = crit.UniqueResult<DateTime?>();
                                            var lastDateS = lastDate.HasValue ? lastDate.Value : DateTime.Today.AddDays(-1);
                                            
                                            // A generator returns null when nothing matches, and
                                            // then no entry is stored for that action.
                                            var schedule = task.GetSchedule(session, task.ScheduleDays, idCompany, lastDateS);
                                            if (schedule != null)
                                                schedules.Add(schedule);
                                        }

                                        // When every generator returned null, no transaction is
                                        // opened and nothing is written.
                                        if (schedules.Any())
                                        {
                                            // All entries for the run are saved in one
                                            // transaction, so either every action's entry is
                                            // stored or none is.
                                            using (var tx = session.BeginTransaction())
                                            {
                                               
                                                foreach (var schedule in schedules)
                                                {
                                                    // Each entry in the list was created during this run
                                                    // by its generator.
                                                    session.SaveOrUpdate(schedule);
                                                }
                                                tx.Commit();
                                            }
                                        }
                                    }
                                }, "Błąd podczas zapisu danych terminarza!");
        }

        /// <summary>
        /// The entry covers loan terms falling inside the window. For example, if the last entry
        /// was stored three days ago, dateF comes from two days ago and date from today, so three
        /// days are covered and the range wording is used.
        /// </summary>
        private Schedule GetPaymentDeadlineSchedule(ISession session, ScheduleDays days, int idCompany, DateTime lastDate)
        {
            if (days != ScheduleDays.None)
            {

                // The window runs from the day after the last run up to today, both shifted by
                // GetDate for the configured days. After a daily run both ends are equal, and the
                // single-day wording is used.
                var dateF = (lastDate ).AddDays(1).GetDate(days);
                var date = DateTime.Today.GetDate(days);

                // Counting runs against LoanView, filtered on TermDate and on company.
                var crit = session.CreateCriteria<LoanView>();
                // Only contracts whose status is below Redeemed are counted, so the order of the
                // ContractStatus values matters here.
                crit.Add(Expression.Lt("Status", ContractStatus.Redeemed))
                    .Add(Expression.Ge("TermDate", dateF))
                    .Add(Expression.Le("TermDate", date))
                    .Add(Expression.Eq("IdCompany", idCompany));

                // The row count comes back from the database as a single integer, so no rows are
                // loaded into memory.
                crit.SetProjection(Projections.RowCount());
                var count = crit.UniqueResult<int>();
                if (count > 0)
                {
                    // ActionDate is set to today, and the next run reads that value as lastDate,
                    // so its window begins from the day after today. Filter holds only the end
                    // date of the window, even when the description shows a range.
                    var schedule = new Schedule
                                            {
                                                IdCompany = idCompany,
                                                ActionId = 101,
                                                ActionDate = DateTime.Today,
                                                Date = DateTime.Today,
                                                Description = dateF == date
                                                                  ? string.Format(
                                                                      @"Termin spłaty w dniu: {0} ({1} {2})",
                                                                      date.ToShortDateString(), count,
                                                                      ContractText(count))
                                                                  : string.Format(
                                                                      @"Termin spłaty w okresie: {0} - {1} ({2} {3})",
                                                                      dateF.ToShortDateString(), date.ToShortDateString(),
                                                                      count, ContractText(count)),
                                                Filter = date.ToShortDateString()
                                            };
                    return schedule;
                }
            }
            // Within GenerateAutoTasks, disabled actions are already filtered out, so the None
            // check above repeats that filter. On that path a null result means the count was
            // zero.
            return null;
        }


        /// <summary>
        /// The redemption reminder counts purchases whose RedemptionDate falls in the same kind of
        /// window as the payment reminder.
        /// </summary>
        private Schedule GetRedemptionDeadlineSchedule(ISession session, ScheduleDays days, int idCompany, DateTime lastDate)
        {
            if (days != ScheduleDays.None)
            {
                // The window ends are computed the same way as in GetPaymentDeadlineSchedule, but
                // here dateF is computed before date.
                var dateF = lastDate.AddDays(1).GetDate(days);
                var date = DateTime.Today.GetDate(days);
                var crit = session.CreateCriteria<PurchaseView>();
                // Four statuses are excluded; a purchase with any other status is counted,
                // including statuses added to ContractStatus later.
                crit.Add(Restrictions.Not(Restrictions.In("Status", new object[] { ContractStatus.Reverse, ContractStatus.Redeemed, ContractStatus.Canceled, ContractStatus.Atrophied })))
                    .Add(Expression.Ge("RedemptionDate", dateF))
                    .Add(Expression.Le("RedemptionDate", date))
                    .Add(Expression.Eq("IdCompany", idCompany));

                crit.SetProjection(Projections.RowCount());
                var count = crit.UniqueResult<int>();
                if (count > 0)
                {
                    // The description picks single-day or range wording by comparing the two
                    // window ends. Filter keeps only the end date.
                    var schedule = new Schedule
                    {
                        IdCompany = idCompany,
                        ActionId = 102,
                        ActionDate = DateTime.Today,
                        Date = DateTime.Today,
                        Description =dateF == date ? string.Format(
                                                                      @"Termin odkupu w dniu: {0} ({1} {2})",
                                                                      date.ToShortDateString(), count,
                                                                      ContractText(count))
                                                                  : string.Format(
                                                                      @"Termin odkupu w okresie: {0} - {1} ({2} {3})",
                                                                      dateF.ToShortDateString(), date.ToShortDateString(),
                                                                      count, ContractText(count)),                       
                        Filter = date.ToShortDateString()
                    };
                    return schedule;
                }
            }
            return null;
        }

        /// <summary>
        /// Counts purchases for the PCC-3 declaration reminder, using a window moved 14 days into
        /// the past.
        /// </summary>
        private Schedule GetPccDeadlineSchedule(ISession session, ScheduleDays days, int idCompany, DateTime lastDate)
        {
            if (days != ScheduleDays.None)
            {
                // Both ends of the window move back 14 days, so the count covers purchases made 14
                // days before the shifted dates. Only purchases above 1000 are counted.
                var dateF = (lastDate.AddDays(1)).AddDays(-14).GetDate(days);
                // Here the 14-day shift is applied after GetDate, while for dateF it is applied
                // before GetDate.
                var date = DateTime.Today.GetDate(days).AddDays(-14);
                var crit = session.CreateCriteria<PurchaseView>();
                // The window is applied to the purchase Date column. The amount limit is strict,
                // so an amount of exactly 1000 is not counted.
                crit.Add(Expression.Ge("Date", dateF))
                    .Add(Expression.Le("Date", date))
                    .Add(Expression.Gt("Amount", new decimal(1000)))
                    .Add(Expression.Eq("IdCompany", idCompany));

                crit.SetProjection(Projections.RowCount());
                var count = crit.UniqueResult<int>();
                if (count > 0)
                {
                    // Unlike the other generators, Filter carries both window ends joined by a
                    // vertical bar, with the start date first.
                    var schedule = new Schedule
                    {
                        IdCompany = idCompany,
                        ActionId = 103,
                        ActionDate = DateTime.Today,
                        Date = DateTime.Today,
                        Description =date == dateF ? string.Format(
                                                                      @"Termin deklaracji PCC-3 w dniu: {0} ({1} {2})",
                                                                      date.ToShortDateString(), count,
                                                                      ContractText(count))
                                                                  : string.Format(
                                                                      @"Termin deklaracji PCC-3 w okresie: {0} - {1} ({2} {3})",
                                                                     dateF.ToShortDateString(), date.ToShortDateString(),
                                                                      count, ContractText(count)),
                        Filter = dateF.ToShortDateString() + "|" + date.ToShortDateString()
                    };
                    return schedule;
                }
            }
            return null;
        }

        /// <summary>
        /// Chooses the Polish plural for the count: 1 gives the singular form, 2 to 4 give the
        /// second form, and 0 or 5 and above give the third. Counts such as 22 or 112 follow the
        /// count &lt; 5 rule as written.
        /// </summary>
        private string ContractText(int count)
        {
            // Exactly one gives the singular form, whatever the context.
            if (count == 1)
                return "umowa";
            // Any count from 2 to 4, and also 0 and negative values, falls under the count < 5
            // branch. For example, 3 gives the second form and 7 gives the third.
            return count < 5 ? "umowy" : "umów";
        }

        /// <summary>
        /// The lastDate window is not used here; only the single target date is checked.
        /// </summary>
        private Schedule GetCustomerDayOfBirthSchedule(ISession session, ScheduleDays days, int idCompany, DateTime lastDate)
        {
            // The lastDate parameter is accepted only to fit the ScheduleTask delegate shape.
            if (days != ScheduleDays.None)
            {
                // The target date is the only date used, so the birthday count covers that one day
                // and ignores the window.
                var date = DateTime.Today.GetDate(days);
                // The LIKE pattern skips two characters and then matches month and day as digits.
                // For example, 7 March gives "__0307%". The pattern does not filter by company, so
                // customers of every company are counted.
                var day = String.Format("__{0:00}{1:00}%", date.Month, date.Day);
                // Customers born from 2000 on carry the month increased by 20.
                var day2000 = String.Format("__{0:00}{1:00}%", date.Month + 20, date.Day);

                // The query runs on Customer, with no view and no company restriction.
                var crit = session.CreateCriteria<Customer>();

                // A customer is counted once if either pattern matches. Both patterns differ in
                // the month digits, so no row matches both.
                crit.Add(Restrictions.Or(Expression.Like("Pesel", day), Expression.Like("Pesel", day2000)));


                crit.SetProjection(Projections.RowCount());

                // Because lastDate is not used, this generator returns an entry on every run where
                // the count is positive, including a second run on the same day.
                var count = crit.UniqueResult<int>();
                if (count > 0)
                {
                    // The description uses only two forms, the singular for exactly one customer
                    // and the other form for every other count. Filter stores the first pattern
                    // and not the 2000 one.
                    var schedule = new Schedule
                    {
                        IdCompany = idCompany,
                        ActionId = 105,
                        ActionDate = DateTime.Today,
                        Date = DateTime.Today,
                        Description = string.Format(@"Urodziny w dniu: {0} ({1} {2})",
                                                     date.ToShortDateString(), count, (count == 1) ? "klient" : "klientów"), 
                        Filter = day
                    };
                    return schedule;
                }
            }
            return null;
        }


        /// <summary>
        /// Counts loans waiting for sale whose RefundDate falls in the window from the day after
        /// the last run to today, both ends passed through GetDate.
        /// </summary>
        private Schedule GetSaleRefundSchedule(ISession session, ScheduleDays days, int idCompany, DateTime lastDate)
        {
            if (days != ScheduleDays.None)
            {
                var date = DateTime.Today.GetDate(days);
                var dateF = lastDate.AddDays(1).GetDate(days);
                // This generator uses LoanView, like the payment reminder, but filters on
                // RefundDate instead of TermDate.
                var crit = session.CreateCriteria<LoanView>();
                // Only loans whose status is exactly WaitForSale are counted. Other statuses never
                // match, whatever their dates.
                crit
                    .Add(Expression.Eq("Status", ContractStatus.WaitForSale))
                    .Add(Expression.Ge("RefundDate", dateF))
                    .Add(Expression.Le("RefundDate", date))
                    .Add(Expression.Eq("IdCompany", idCompany));
                crit.SetProjection(Projections.RowCount());
                var count = crit.UniqueResult<int>();
                if (count > 0)
                {
                    // The wording rule and the Filter value match the payment reminder: single-day
                    // text when both ends are equal, and the end date alone as Filter.
                    var schedule = new Schedule
                    {
                        IdCompany = idCompany,
                        ActionId = 106,
                        ActionDate = DateTime.Today,
                        Date = DateTime.Today,
                        Description = dateF == date
                                                                  ? string.Format(
                                                                      @"Termin rozliczenia w dniu: {0} ({1} {2})",
                                                                      date.ToShortDateString(), count,
                                                                      ContractText(count))
                                                                  : string.Format(
                                                                      @"Termin rozliczenia w okresie: {0} - {1} ({2} {3})",
                                                                      dateF.ToShortDateString(), date.ToShortDateString(),
                                                                      count, ContractText(count)),                        
                        Filter = date.ToShortDateString()
                    };
                    return schedule;
                }                
            }
            return null;
        }

        /// <summary>
        /// The count covers every goods item flagged AuctionRequired for the company, with no date
        /// condition. dateF is computed but not used.
        /// </summary>
        private Schedule GetAuctionDeadlineSchedule(ISession session, ScheduleDays days, int idCompany, DateTime lastDate)
        {
            // Like the birthday reminder, this generator creates an entry on every run where any
            // item needs an auction, regardless of lastDate.
            if (days != ScheduleDays.None)
            {
                // The date is used only in the description text and in Filter, not in the query.
                var date = DateTime.Today.GetDate(days);
                var dateF = lastDate.AddDays(1).GetDate(days);
                // StoreView rows are filtered on company and on the AuctionRequired flag alone.
                var crit = session.CreateCriteria<StoreView>();
                crit
                    .Add(Expression.Eq("IdCompany", idCompany))
                    .Add(Expression.Eq("AuctionRequired", true));
                crit.SetProjection(Projections.RowCount());
                var count = crit.UniqueResult<int>();
                if (count > 0)
                {
                    // The description always uses the single-day wording, since there is no window
                    // here.
                    var schedule = new Schedule
                    {
                        IdCompany = idCompany,
                        ActionId = 107,
                        ActionDate = DateTime.Today,
                        Date = DateTime.Today,
                        Description = string.Format(@"Wymagane aukcje sprzedaży zastawu w dniu: {0} ({1} {2})",
                                                     date.ToShortDateString(), count,
                                                     ThingText(count)),                        
                        Filter = date.ToShortDateString()
                    };
                    return schedule;
                }
            }
            return null;
        }

        /// <summary>
        /// Same plural rule as ContractText, applied to goods.
        /// </summary>
        private string ThingText(int count)
        {
            // For example, 1 gives the singular form, 4 gives the second form, and 0 or 12 give
            // the third form.
            return (count == 1) ? "towar" : ((count < 5) ? "towary" : "towarów");
        }
    }

    /// <summary>
    /// Ties an action id to its enabled-days setting and to the generator that builds that action's
    /// entry.
    /// </summary>
    public class ScheduleTask
    {
        /// <summary>
        /// The arguments are stored without any checks. A null generator would fail only when
        /// GenerateAutoTasks invokes it.
        /// </summary>
        public ScheduleTask(int idAction, ScheduleDays days, Func<ISession, ScheduleDays, int, DateTime, Schedule> getSchedule)
        {
            IdAction = idAction;
            ScheduleDays = days;
            GetSchedule = getSchedule;
        }

        /// <summary>
        /// Must equal the ActionId that the generator stores. Otherwise the Max lookup in
        /// GenerateAutoTasks never finds the entries this task wrote, and each run falls back to
        /// yesterday.
        /// </summary>
        public int IdAction { get; set; }
        /// <summary>
        /// Tasks whose value is ScheduleDays.None are filtered out before their generator is ever
        /// called. The same value is also passed to the generator, which hands it to GetDate.
        /// </summary>
        public ScheduleDays ScheduleDays { get; set; }
        /// <summary>
        /// The arguments are the session, the days setting, the company id and the last stored
        /// ActionDate, in that order. A null return means there is nothing to store.
        /// </summary>
        public Func<ISession, ScheduleDays, int, DateTime, Schedule> GetSchedule { get; set; }
    }
}
