/*
 * Loads pages, counts and single items of one mapped entity type through NHibernate, using filter
 * and sort lists that callers set beforehand. The data type and session factory come from a
 * constructor or from SetDataType. SetFilter and SetSort store state that every later GetDataItems
 * and GetDataCount call reuses, and each call opens its own session. Filters pass through
 * BuildFilterCriteria, which routes dotted property names into joined subcriteria and everything
 * else to CriteriaBuilder. As a MarshalByRefObject whose lease does not expire, an instance can
 * serve remote callers.
 */
using System;
using System.Collections.Generic;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using NHibernate;

namespace Ellenia.Core.Services
{
    [Serializable]
    public class DataViewLoader : MarshalByRefObject, IDataViewLoader
    {
        /// <summary>
        /// The root entity for every query; it stays null unless a constructor or SetDataType
        /// supplies it.
        /// </summary>
        private Type _dataType = null;
        
        /// <summary>
        /// Null means no ORDER BY. The list passed to SetSort is stored as the caller's own
        /// reference.
        /// </summary>
        private IList<Order> _sortOrder = null;
        /// <summary>
        /// Null means no filters. Each entry is ANDed as a separate restriction, on the root or on
        /// a joined subcriteria.
        /// </summary>
        private IList<ICriterion> _filterCriteria = null;

        protected ISessionFactory SessionFactory;

        /// <summary>
        /// Takes the factory from DbSession; the data type must still be set with SetDataType
        /// before loading.
        /// </summary>
        public DataViewLoader()
        {
            SessionFactory = DbSession.GetSession();
        }

        public DataViewLoader(ISessionFactory sessionFactory)
        {
            SessionFactory = sessionFactory;
        }

        public DataViewLoader(Type dataType)
        {
            _dataType = dataType;
            SessionFactory = DbSession.GetSession();
        }

        public DataViewLoader(Type dataType, ISessionFactory sessionFactory)
        {
            SessionFactory = sessionFactory;
            _dataType = dataType;
        }

        #region Useful methods

        #region protected methods

        public override System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
        {
            return base.CreateObjRef(requestedType);
        }

        public override object InitializeLifetimeService()
        {
            // A zero InitialLeaseTime on a fresh lease makes it never expire, so the lease manager
            // does not drop the remote object while clients hold it.
            var lease = (System.Runtime.Remoting.Lifetime.ILease)base.InitializeLifetimeService();
            if (lease.CurrentState == System.Runtime.Remoting.Lifetime.LeaseState.Initial)
            {
                lease.InitialLeaseTime = TimeSpan.Zero;
            }
            return lease;
        }

        protected virtual NHibernate.ICriteria BuildFilterCriteria(CrtieriaType op, IList<ICriterion> filterCriteria, NHibernate.ICriteria criteria)
        {
            // The join cache lives only for this call; a second call creates its joins anew.
            var subCriteria = new Dictionary<string, NHibernate.ICriteria>();
            if (filterCriteria != null)
            {
                foreach (var c in filterCriteria)
                {
                    if (c is SimpleExpression)
                    {
                        SimpleExpression s = c as SimpleExpression;
                        // Only the first dot counts: "A.B.C" joins A and filters on "B.C". A name
                        // starting with a dot has indexOf 0 and is added to the root unchanged.
                        int indexOf = s.PropertyName.IndexOf('.');
                        // A dotted property such as "Customer.Name" becomes a joined subcriteria
                        // on "Customer" that filters on "Name"; filters on one association share it.
                        if (indexOf > 0)
                        {
                            string path = s.PropertyName.Substring(0, indexOf);
                            NHibernate.ICriteria sub;
                            if (!subCriteria.TryGetValue(path, out sub))
                                subCriteria[path] = sub = criteria.CreateCriteria(path);
                            // Eq, Like, Ge, Gt, Le and Lt are cloned; other types give null, which
                            // CriteriaBuilder.Create cannot handle.
                            SimpleExpression q = this.SubCriterionClone(s);
                            sub.Add(CriteriaBuilder.Create(q));
                            continue;
                        }
                    }

                    // Anything that is not a dotted simple expression, including Or, And, In and
                    // the subqueries, applies to the root criteria.
                    criteria.Add(CriteriaBuilder.Create(c));
                }
            }
            
            return criteria;
        }
        #endregion

        #region Load data

        /// <summary>
        /// start and end are zero-based, with end exclusive. Start 10 and end 30 skip 10 rows and
        /// return at most 20. A negative start, or an end below start, loads all matching rows.
        /// </summary>
        protected virtual IList<T> LoadItems<T>(int start, int end) where T : class
        {
            try
            {
                using (var session = SessionFactory.OpenSession())
                {
                    // The alias query is what SubExists and SubNotExists in CriteriaBuilder
                    // correlate against.
                    NHibernate.ICriteria criteria = session.CreateCriteria(_dataType, "query");

                    if (start >= 0 && end >= start)
                    {
                        criteria.SetFirstResult(start);
                        criteria.SetMaxResults(end - start);
                    }

                    // The same criteria object is returned, so the result need not be reassigned
                    // here.
                    BuildFilterCriteria(CrtieriaType.FilterWhere, _filterCriteria, criteria);

                    if (_sortOrder != null)
                    {
                        foreach (Order order in _sortOrder)
                        {
                            criteria.AddOrder(CriteriaBuilder.Create(order));
                        }
                    }

                    return criteria.List<T>();
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Counts with a RowCount projection over the same filters as LoadItems but ignores paging
        /// and sort, so it gives the total that a pager needs.
        /// </summary>
        protected virtual int LoadCount()
        {
            using (var session = SessionFactory.OpenSession())
            {
                NHibernate.ICriteria criteria = session.CreateCriteria(_dataType, "query");
                criteria.SetProjection(new NHibernate.Criterion.IProjection[] { NHibernate.Criterion.Projections.RowCount() });
                criteria = BuildFilterCriteria(CrtieriaType.FilterCount, _filterCriteria, criteria);

                // UniqueResult yields the single count; Convert.ToInt32 turns the boxed numeric
                // value into int.
                return Convert.ToInt32(criteria.UniqueResult());
            }
        }

        public void SetDataType(Type type)
        {
            _dataType = type;
        }

        #endregion
        #endregion

        #region Public methods
        public int GetDataCount()
        {
            return LoadCount();
        }

        public IList<T> GetDataItems<T>() where T : class
        {
            // -1, -1 fails the paging test in LoadItems, so all matching rows are returned.
            return GetDataItems<T>(-1, -1);
        }

        public IList<T> GetDataItems<T>(int start, int end) where T : class
        {
            return LoadItems<T>(start, end);
        }
        #endregion

        #region IDataViewLoader implementation

        public T GetDataItem<T>(int id) where T : class
        {
            using (var session = SessionFactory.OpenSession())
            {
                try
                {
                    // Looks up by primary key and ignores filters and sort. Any failure is wrapped
                    // with a constant message, with the original as the inner exception.
                    return session.Get<T>(id);
                }
                catch(Exception ex)
                {
                    throw new Exception("Błąd podczas odczytu danych!", ex);
                }
            }
        }
        


        /// <summary>
        /// Ustawia sortowanie danych
        /// </summary>
        /// <param name="column">Opis jak sortować dane</param>
        public void SetSort(Order column)
        {
            // Replaces any earlier sort with this single column.
            _sortOrder = new List<Order>() {column};
        }

        /// <summary>
        /// Ustawia sortowanie danych
        /// </summary>
        /// <param name="columns">Opis jak sortować dane</param>
        public void SetSort(IList<Order> columns)
        {
            _sortOrder = columns;
        }

        public IList<Order> GetSort()
        {
            return _sortOrder;
        }

        /// <summary>
        /// Ustawia filtr ograniczający pobierane dane
        /// </summary>
        /// <param name="filter">kryterium</param>
        public void SetFilter(ICriterion filter)
        {
            // Replaces any earlier filters with this single criterion.
            _filterCriteria = new List<ICriterion>() { filter };
        }

        /// <summary>
        /// Ustawia filtry ograniczajace pobierane dane
        /// </summary>
        /// <param name="filters">kryterium</param>
        public void SetFilter(IList<ICriterion> filters)
        {
            // Stores the caller's list itself; null turns filtering off.
            _filterCriteria = filters;
        }

        public IList<ICriterion> GetFilter()
        {
            return _filterCriteria;
        }

        /// <summary>
        /// Drops the association prefix: a Like on "Customer.Name" becomes a new Like on "Name"
        /// with the same value, which BuildFilterCriteria then adds to the Customer subcriteria.
        /// </summary>
        SimpleExpression SubCriterionClone(SimpleExpression e)
        {
            int indexOf = e.PropertyName.IndexOf('.');
            string fixedPropertyName = e.PropertyName.Substring(indexOf + 1);

            if (e is Eq)
                return Expression.Eq(fixedPropertyName, e.Value);
            if (e is Like)
                return Expression.Like(fixedPropertyName, e.Value);
            if (e is Ge)
                return Expression.Ge(fixedPropertyName, e.Value);
            if (e is Gt)
                return Expression.Gt(fixedPropertyName, e.Value);
            if (e is Le)
                return Expression.Le(fixedPropertyName, e.Value);
            if (e is Lt)
                return Expression.Lt(fixedPropertyName, e.Value);

            return null;
        }
        #endregion
    }
}
