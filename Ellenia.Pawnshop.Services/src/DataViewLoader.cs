/*
 * Runs paged, filtered and sorted NHibernate queries for one entity type and returns items, a
 * single item by id, or a row count. Callers set the type, filter list and sort list first. Every
 * load opens its own session, builds criteria rooted at alias query, and disposes the session
 * before returning. Filters on a dotted property path are moved onto a joined sub-criteria. The
 * instance is remotable, with a lease that does not expire.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Reflection;
using System.Collections.Generic;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Criteria;
using NHibernate;
using System.Transactions;
using NHibernate.Mapping;
using NHibernate.Tool;
using Order = Ellenia.Pawnshop.Services.Model.Criteria.Order;
using Projections = NHibernate.Criterion.Projections;
using System.Runtime.Remoting.Lifetime;

namespace Ellenia.Pawnshop.Services
{
    /// <summary>
    /// Dane wczytywane z repozytorium danych.
    /// Obiekt musi być serializowalny.
    /// </summary>
    [Serializable]
    public class DataViewLoader : MarshalByRefObject, IDataViewLoader
    {
        private Type _dataType;
        private IList<Order> _sortOrder;
        private IList<ICriterion> _filterCriteria;
        protected ISessionFactory _sessionFactory;

        public DataViewLoader()
        {
            // The factory comes from the assembly that called this constructor, so its mappings
            // must cover the type loaded later. The type stays unset until SetDataType is called.
            _sessionFactory = DbSession.GetSession(Assembly.GetCallingAssembly());
        }

        public DataViewLoader(ISessionFactory sessionFactory)
        {
            _sessionFactory = sessionFactory;
        }

        public DataViewLoader(Type dataType)
        {
            _dataType = dataType;
            _sessionFactory = DbSession.GetSession(Assembly.GetCallingAssembly());
        }

        public DataViewLoader(Type dataType, ISessionFactory sessionFactory)
        {
            _sessionFactory = sessionFactory;
            _dataType = dataType;
        }

        public override object InitializeLifetimeService()
        {
            ILease lease = (ILease)base.InitializeLifetimeService();
            if (lease.CurrentState == LeaseState.Initial)
                lease.InitialLeaseTime = TimeSpan.Zero;

            return lease;
        }

        public void SetDataType(Type type)
        {
            _dataType = type;
        }

        /// <summary>
        /// Dodanie kryterium wyszukiwania
        /// </summary>
        protected virtual ICriteria BuildFilterCriteria(CrtieriaType op, IList<Model.Criteria.ICriterion> filterCriteria, ICriteria criteria)
        {
            // utworzenie wyrażeń filtrujących
            Dictionary<string, ICriteria> subCriteria = new Dictionary<string, ICriteria>();
            if (filterCriteria != null)
                foreach (Model.Criteria.ICriterion c in filterCriteria)
                {
                    if (c is SimpleExpression)
                    {
                        SimpleExpression se = c as SimpleExpression;

                        // Example: Customer.Name Eq X gives path Customer, a join aliased
                        // Customer, and Eq Name X on that join. A later Customer.City filter
                        // reuses the same join from subCriteria. A dot at index 0, or no dot at
                        // all, leaves the filter on the root.
                        int dot = se.PropertyName.IndexOf('.');

                        if (dot > 0)
                        {
                            // Only Eq and Like are cloned; other operators are added on the root
                            // and resolved through the association alias.
                            string path = se.PropertyName.Substring(0, dot);
                            ICriteria sub;
                            if (!subCriteria.TryGetValue(path, out sub))
                            {
                                sub = criteria.CreateCriteria(path, path);
                                subCriteria[path] = sub;
                            }
                            Model.Criteria.SimpleExpression seSub = SubCriterionClone(se);
                            if (seSub != null)
                                sub.Add(CriteriaBuilder.Create(seSub));
                            else
                                criteria.Add(CriteriaBuilder.Create(c));
                        }
                        else
                            criteria.Add(CriteriaBuilder.Create(c));
                    }
                    else
                        criteria.Add(CriteriaBuilder.Create(c));
                }

            return criteria;
        }

        protected virtual IList<T> LoadItems<T>(int start, int end) where T : class
        {
            try
            {
                using( var session = _sessionFactory.OpenSession() )
                {
                    ICriteria criteria = session.CreateCriteria(_dataType, "query");

                    // Paging applies only when both bounds are valid, and end is exclusive. For
                    // example, start 10 and end 30 read 20 rows from offset 10, while -1, -1 read
                    // everything.
                    if (start >= 0 && end >= start)
                    {
                        criteria.SetFirstResult(start);
                        criteria.SetMaxResults(end - start);
                    }

                    // SubExists criteria refer to the alias query set above in their correlation.
                    this.BuildFilterCriteria(CrtieriaType.Items, _filterCriteria, criteria);

                    if( _sortOrder != null)
                        foreach (Order o in _sortOrder)
                            criteria.AddOrder(CriteriaBuilder.Create(o));

                    return criteria.List<T>(); 
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        protected virtual int LoadCount()
        {
            using( var session = _sessionFactory.OpenSession() )
            {
                    ICriteria criteria = session.CreateCriteria(_dataType, "query");
                    // Only filters apply to the count; sort orders and paging are left out, so
                    // every matching row is counted.
                    criteria.SetProjection(Projections.RowCount());
                    criteria = this.BuildFilterCriteria(CrtieriaType.Count, _filterCriteria, criteria);

                    // UniqueResult returns object, and Convert handles the numeric type the
                    // projection yields.
                    return Convert.ToInt32(criteria.UniqueResult());
            }
        }

        #region IDataLoader Members

        public int GetDataCount()
        {
            return LoadCount();
        }

        public IList<T> GetDataItems<T>() where T : class
        {
            return this.GetDataItems<T>(-1, -1);
        }

        public IList<T> GetDataItems<T>(int start, int end) where T : class
        {
            return LoadItems<T>(start, end);
        }

        public T GetDataItem<T>( int id ) where T : class
        {
            using( var session = _sessionFactory.OpenSession() )
            {
                try
                {
                    // Loads by primary key in this call's own session; any failure is rethrown
                    // wrapped, with the original kept as the inner exception.
                    return session.Get<T>(id );
                }
                catch (Exception e)
                {
                    throw new Exception("Błąd podczas odczytu danych!", e);
                }
            }
        }

        public void SetSort(Order column)
        {
            // Replaces any earlier sort list with a new one-element list.
            this._sortOrder = new List<Order>( new Order[] {column} );
        }

        public void SetSort(IList<Order> columns)
        {
            // The list is kept by reference, so later changes the caller makes to it affect the
            // loads that follow.
            this._sortOrder = columns;
        }

        public IList<Order> GetSort()
        {
            return _sortOrder;
        }

        public void SetFilter(ICriterion filter)
        {
            // Replaces the whole filter list with one entry. When a list holds several entries,
            // each is added to the query and all must match.
            this._filterCriteria = new List<ICriterion>(new ICriterion[] { filter });
        }

        public void SetFilter(IList<ICriterion> filters)
        {
            this._filterCriteria = filters;
        }

        public IList<ICriterion> GetFilter()
        {
            return _filterCriteria;
        }

        #endregion

        private SimpleExpression SubCriterionClone(SimpleExpression e)
        {
            int dot = e.PropertyName.IndexOf('.');
            // Keeps the text after the first dot, so a.b.c becomes b.c, and builds a fresh Eq or
            // Like on it with the same value.
            string exPropName = e.PropertyName.Substring(dot + 1);

            if (e is Eq)
            {
                return Expression.Eq(exPropName, e.Value);
            }
            else if (e is Like)
            {
                return Expression.Like(exPropName, e.Value);
            }
            else
                return null;
        }
    }
}
