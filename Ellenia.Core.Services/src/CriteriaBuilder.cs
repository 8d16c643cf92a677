/*
 * Translates the model's own criterion tree into NHibernate Criterion objects that loaders can add
 * to an ICriteria. Create dispatches on the runtime type and recurses into Or, And, Not and the
 * subquery kinds, so a nested tree is converted bottom-up in one call. The EXISTS subqueries
 * correlate through the alias "query", which DataViewLoader gives to its root criteria, and the
 * alias "subquery" set here. The Order overload maps sort entries in the same way.
 */
using System;
using Ellenia.Core.Services.Model.Criteria;
using NHibernate.Criterion;
using SimpleExpression = Ellenia.Core.Services.Model.Criteria.SimpleExpression;
using Subqueries = NHibernate.Criterion.Subqueries;

namespace Ellenia.Core.Services
{
    public class CriteriaBuilder
    {
        /// <summary>
        /// Throws for any type not matched below. A SimpleExpression subtype other than the six
        /// handled also reaches the final throw, because its branch falls through.
        /// </summary>
        public static NHibernate.Criterion.ICriterion Create(Ellenia.Core.Services.Model.Criteria.ICriterion c)
        {
            if (c is SimpleExpression)
            {
                SimpleExpression se = c as SimpleExpression;

                if (c is Eq)
                    return Restrictions.Eq(se.PropertyName, se.Value);
                if (c is Ge)
                    return Restrictions.Ge(se.PropertyName, se.Value);
                if (c is Gt)
                    return Restrictions.Gt(se.PropertyName, se.Value);
                if (c is Le)
                    return Restrictions.Le(se.PropertyName, se.Value);
                if (c is Lt)
                    return Restrictions.Lt(se.PropertyName, se.Value);
                // A string pattern goes through LikeCollationExpression; any other value uses
                // NHibernate's plain Like restriction.
                if (c is Like)
                {
                    if (se.Value is string)
                        return new LikeCollationExpression(se.PropertyName, se.Value.ToString());
                    else
                        return Restrictions.Like(se.PropertyName, se.Value);
                }
            }
            else if (c is Or)
            {
                var lc = c as Or;
                // Both sides are converted recursively, so a tree such as Or(Eq, And(Ge, Le))
                // becomes the matching nested restrictions in one call.
                return Restrictions.Or(CriteriaBuilder.Create(lc.Lhs), CriteriaBuilder.Create(lc.Rhs));
            }
            else if (c is And)
            {
                var lc = c as And;
                return Restrictions.And(CriteriaBuilder.Create(lc.Lhs), CriteriaBuilder.Create(lc.Rhs));
            }
            else if (c is In)
            {
                var i = c as In;

                // Passes the model's value list straight to NHibernate's IN restriction.
                return Restrictions.In(i.PropertyName, i.Values);
            }
            else if (c is Not)
            {
                var i = c as Not;

                return Restrictions.Not(CriteriaBuilder.Create(i.Expression));
            }
            else if (c is IsNotNull)
            {
                var i = c as IsNotNull;
                return Restrictions.IsNotNull(i.PropertyName);
            }
            else if (c is IsNull)
            {
                var i = c as IsNull;
                return Restrictions.IsNull(i.PropertyName);
            }
            else if (c is SubIn)
            {
                var i = c as SubIn;
                // Builds an uncorrelated subquery over i.Type, filtered by the inner criterions
                // and projecting DetachedProperty; the outer Property must be IN that projected
                // column.
                var subcriteria = DetachedCriteria.For(i.Type);
                foreach (var cr in i.Criterions)
                    subcriteria.Add(CriteriaBuilder.Create(cr));
                subcriteria.SetProjection(Property.ForName(i.DetachedProperty));

                return Subqueries.PropertyIn(i.Property, subcriteria);
            }
            else if (c is SubNotIn)
            {
                var i = c as SubNotIn;
                var subcriteria = DetachedCriteria.For(i.Type);
                foreach (var cr in i.Criterions)
                    subcriteria.Add(CriteriaBuilder.Create(cr));
                subcriteria.SetProjection(Property.ForName(i.DetachedProperty));

                return Subqueries.PropertyNotIn(i.Property, subcriteria);
            }
            else if (c is SubExists)
            {
                var i = c as SubExists;
                // A correlated subquery: the outer row, under alias query, matches when a row of
                // i.Type, under alias subquery, has DetachedProperty equal to the outer Property
                // and also passes the inner criterions. The root criteria must carry the alias
                // query.
                var subcriteria = DetachedCriteria.For(i.Type,"subquery");
                subcriteria.Add(Restrictions.EqProperty("query."+i.Property,"subquery."+i.DetachedProperty));
                foreach (var cr in i.Criterions)
                    subcriteria.Add(CriteriaBuilder.Create(cr));
                subcriteria.SetProjection(Property.ForName(i.DetachedProperty));

                return Subqueries.Exists(subcriteria);
            }
            else if (c is SubNotExists)
            {
                var i = c as SubNotExists;
                // Uses the same correlation as SubExists, negated with NOT EXISTS.
                var subcriteria = DetachedCriteria.For(i.Type, "subquery");
                subcriteria.Add(Restrictions.EqProperty("query."+i.Property, "subquery." + i.DetachedProperty));
                foreach (var cr in i.Criterions)
                    subcriteria.Add(CriteriaBuilder.Create(cr));
                subcriteria.SetProjection(Property.ForName(i.DetachedProperty));

                return Subqueries.NotExists(subcriteria);
            }

            throw new Exception("Invalid criterion type");
        }

        
        public static NHibernate.Criterion.Order Create(Ellenia.Core.Services.Model.Criteria.Order o)
        {
            // Ascending true sorts ascending; false sorts descending.
            return new NHibernate.Criterion.Order(o.PropertyName, o.Ascending);
        }
    }
}
