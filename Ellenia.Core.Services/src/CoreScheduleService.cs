/*
 * Provides reading, saving, closing, deleting and counting of schedule records stored through
 * NHibernate. Each method opens its own session from the inherited SessionFactory and disposes it
 * before returning, so no session state is shared between calls. Each method also runs inside
 * HandleException, which is given a Polish message for that operation. Writes are wrapped in a
 * transaction that is committed before the session closes. Bulk deletion first finds matching rows
 * through the ScheduleView mapping, then deletes the Schedule rows with the same ids.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Transactions;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Core.Services.Model.Security;
using NHibernate;
using log4net;
using NHibernate.Criterion;
using NHibernate.Transform;
using Order=NHibernate.Criterion.Order;
using ICriterion=Ellenia.Core.Services.Model.Criteria.ICriterion;

namespace Ellenia.Core.Services
{
    public class CoreScheduleService : BaseManager, ICoreScheduleService, IDataLoaderService
    {

        #region ICoreScheduleService Members

        /// <summary>
        /// session.Get returns null rather than throwing when no row has this id, so callers
        /// receive null for a missing schedule.
        /// </summary>
        public Schedule GetSchedule(int id)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    return session.Get<Schedule>(id);
                }
            }, "Błąd podczas pobierania danych terminarza!");
        }

        /// <summary>
        /// SaveOrUpdate inserts a transient item and updates a persistent one; Id is read after the
        /// commit, so a newly inserted item returns its generated key.
        /// </summary>
        public virtual int UpdateSchedule(Schedule item, Number number)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {                    
                    using (ITransaction transaction = session.BeginTransaction())
                    {
                        session.SaveOrUpdate(item);
                        transaction.Commit();
                        return item.Id;
                    }
                }
            }, "Błąd podczas zapisu danych terminarza!");
        }

    	public void SetState(int id, bool closed)
    	{
    		HandleException(() =>
    		                	{
    		                		using (var session = SessionFactory.OpenSession())
    		                		{
    		                			var schedule = session.Get<Schedule>(id);
										schedule.Closed = closed;
    		                			using (ITransaction transaction = session.BeginTransaction())
    		                			{
    		                				session.SaveOrUpdate(schedule);
    		                				transaction.Commit();
    		                			}
    		                		}
    		                	}, "Błąd podczas zapisu danych terminarza!");
    	}
        public void DeleteSchedule(int id)
        {
            HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    Schedule schedule = session.Get<Schedule>(id);
                    // A missing id is reported before any transaction starts, so nothing is
                    // written.
                    if (schedule == null)
                    {
                        throw new Exception("Nieprawidłowy identyfikator zadania");
                    }
                    using (ITransaction transaction = session.BeginTransaction())
                    {                        
                        session.Delete(schedule);
                        transaction.Commit();
                    }
                }
            }, "Błąd podczas usuwania danych terminarza!");
        }

        public void DeleteScheduleAll(IList<ICriterion> criterions)
        {
            HandleException(() => {
            
            using (var session = SessionFactory.OpenSession())
            {                
                // The filter runs against ScheduleView, so criteria may refer to that view's
                // properties; only each match's Id is used afterwards.
                ICriteria criteria = session.CreateCriteria<ScheduleView>();
                foreach (ICriterion criterion in criterions)
                {   
                    // Criteria added this way are combined with AND, and an empty list adds no
                    // restriction, so every row of the view is selected for deletion.
                    criteria.Add(CriteriaBuilder.Create(criterion));
                }
                var items = criteria.List<ScheduleView>();

                using (ITransaction transaction = session.BeginTransaction())
                {
                    foreach (var item in items)
                    {
                        // Each id becomes an HQL query that NHibernate loads and deletes, one
                        // query per match, all inside a single transaction so the deletions commit
                        // together.
                        session.Delete(string.Format("FROM Schedule S WHERE S.Id = {0}", item.Id));
                    }

                    transaction.Commit();
                }
                
            }
                    

            }, "Błąd podczas usuwania danych terminarza!");
            
        }
        /// <summary>
        /// Counts a company's open schedules dated before midnight at the start of tomorrow, so
        /// overdue items count too; on day D an item at 23:59 on D is counted, one at 00:00 on D+1
        /// is not.
        /// </summary>
        public int GetCurrentScheduleCount(int companyId)
        {
            return HandleException(() =>
                                       {
                                           using (var session = SessionFactory.OpenSession())
                                           {
                                               ICriteria criteria = session.CreateCriteria<Schedule>();
                                               criteria.Add(Restrictions.Eq("IdCompany", companyId));
                                               criteria.Add(Restrictions.Eq("Closed", false));
                                               criteria.Add(Restrictions.Lt("ActionDate", DateTime.Today.AddDays(1)));
                                               criteria.SetProjection(Projections.RowCount());
                                               // The RowCount projection makes the query return one
                                               // integer rather than entities.
                                               return criteria.UniqueResult<int>();
                                           }
                                       }, "Błąd podczas pobierania danych terminarza!");
        }


        #endregion
    }
}
