/*
 * Adds a QueryOver filter that keeps rows whose selected string property is null or empty.
 */
using System;
using System.Linq.Expressions;
using NHibernate;
using NHibernate.Criterion;

namespace Ellenia.Core.Service.Extensions
{
    public static class QueriesExtentions
    {
        /// <summary>
        /// For example, query.WhereStringIsNullOrEmpty(c =&gt; c.Name) keeps rows where Name IS
        /// NULL or Name = ''.
        /// </summary>
        public static IQueryOver<E, F> WhereStringIsNullOrEmpty<E, F>(this IQueryOver<E, F>query, Expression<Func<E, object>> propExpression)
        {
            var proj = Projections.Property<E>(propExpression);
            return query.Where(Restrictions.Or(Restrictions.IsNull(proj), Restrictions.Eq(proj, string.Empty)));
        }
    }
}
