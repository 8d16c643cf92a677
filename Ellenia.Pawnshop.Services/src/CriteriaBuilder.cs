/*
 * Translates the model's criterion objects into NHibernate criteria, recursing through Or, Not and
 * the subquery forms so a whole filter tree becomes one NHibernate restriction. DataViewLoader
 * passes each filter through Create and adds the result to its query, and sort orders go through
 * the Order overload. Subquery forms build a DetachedCriteria over another type and project one
 * property. The Exists forms join that subquery to the outer query through the aliases query and
 * subquery.
 */
using System;
using Ellenia.Pawnshop.Services.Model;
using NHibernate.Criterion;

namespace Ellenia.Pawnshop.Services
{
    public class CriteriaBuilder
    {
        /// <summary>
        /// Any type not matched below ends at the exception at the bottom, including a
        /// SimpleExpression subtype other than the six listed.
        /// </summary>
        public static ICriterion Create(Model.Criteria.ICriterion c)
        {
            if (c is Model.Criteria.SimpleExpression)
            {
                Model.Criteria.SimpleExpression e = c as Model.Criteria.SimpleExpression;

                // The subtype decides the operator, and the property name and value are passed
                // through as given, so Like uses whatever wildcards the value already holds.
                if (c is Model.Criteria.Eq)
                    return NHibernate.Criterion.Restrictions.Eq(e.PropertyName, e.Value);
                else if (c is Model.Criteria.Ge)
                    return NHibernate.Criterion.Restrictions.Ge(e.PropertyName, e.Value);
                else if (c is Model.Criteria.Gt)
                    return NHibernate.Criterion.Restrictions.Gt(e.PropertyName, e.Value);
                else if (c is Model.Criteria.Le)
                    return NHibernate.Criterion.Restrictions.Le(e.PropertyName, e.Value);
                else if (c is Model.Criteria.Lt)
                    return NHibernate.Criterion.Restrictions.Lt(e.PropertyName, e.Value);
                else if (c is Model.Criteria.Like)
                    return NHibernate.Criterion.Restrictions.Like(e.PropertyName, e.Value);
            }
            else
            {
                if (c is Model.Criteria.Or)
                {
                    Model.Criteria.Or e = c as Model.Criteria.Or;
                    // Both sides are translated recursively, so an Or can nest further Or, Not or
                    // subquery criteria.
                    return NHibernate.Criterion.Restrictions.Or(Create(e.Lhs), Create(e.Rhs));
                }
                else if (c is Model.Criteria.In)
                {
                    Model.Criteria.In e = c as Model.Criteria.In;
                    return NHibernate.Criterion.Restrictions.In(e.PropertyName, e.Values);
                }
                else if (c is Model.Criteria.Not)
                {
                    Model.Criteria.Not e = c as Model.Criteria.Not;
                    return NHibernate.Criterion.Restrictions.Not(Create(e.Expression));
                }
                else if (c is Model.Criteria.IsNotNull)
                {
                    Model.Criteria.IsNotNull e = c as Model.Criteria.IsNotNull;
                    return NHibernate.Criterion.Restrictions.IsNotNull(e.PropertyName);
                }
                else if (c is Model.Criteria.IsNull)
                {
                    Model.Criteria.IsNull e = c as Model.Criteria.IsNull;
                    return NHibernate.Criterion.Restrictions.IsNull(e.PropertyName);
                }
                else if (c is Model.Criteria.SubIn)
                {
                    Model.Criteria.SubIn e = c as Model.Criteria.SubIn;
                    // Example: Property Id, DetachedProperty ItemId and one Eq(Status, 1)
                    // criterion give Id IN (select ItemId from rows of Type where Status = 1).
                    var dc = DetachedCriteria.For(e.Type);
                    foreach (Model.Criteria.ICriterion cr in e.Criterions)
                        dc.Add(Create(cr));

                    dc.SetProjection(Property.ForName(e.DetachedProperty));
                    return Subqueries.PropertyIn(e.Property, dc);
                }
                else if (c is Model.Criteria.SubNotIn)
                {
                    Model.Criteria.SubNotIn e = c as Model.Criteria.SubNotIn;
                    var dc = DetachedCriteria.For(e.Type);
                    foreach (Model.Criteria.ICriterion cr in e.Criterions)
                        dc.Add(Create(cr));

                    dc.SetProjection(Property.ForName(e.DetachedProperty));
                    return Subqueries.PropertyNotIn(e.Property, dc);
                }
                else if (c is Model.Criteria.SubExists)
                {
                    Model.Criteria.SubExists e = c as Model.Criteria.SubExists;
                    // The outer query must carry the alias query, as DataViewLoader's criteria do.
                    // The first restriction correlates the subquery: for example, Property Id and
                    // DetachedProperty ItemId give query.Id = subquery.ItemId.
                    var dc = DetachedCriteria.For(e.Type, "subquery");
                    dc.Add(Restrictions.EqProperty("query." + e.Property, "subquery." + e.DetachedProperty));

                    foreach (Model.Criteria.ICriterion cr in e.Criterions)
                        dc.Add(Create(cr));

                    dc.SetProjection(Property.ForName(e.DetachedProperty));
                    return Subqueries.Exists(dc);
                }
                else if (c is Model.Criteria.SubNotExists)
                {
                    Model.Criteria.SubNotExists e = c as Model.Criteria.SubNotExists;
                    // Same correlation as SubExists, with the result negated by NotExists.
                    var dc = DetachedCriteria.For(e.Type, "subquery");
                    dc.Add(Restrictions.EqProperty("query." + e.Property, "subquery." + e.DetachedProperty));

                    foreach (Model.Criteria.ICriterion cr in e.Criterions)
                        dc.Add(Create(cr));

                    dc.SetProjection(Property.ForName(e.DetachedProperty));
                    return Subqueries.NotExists(dc);
                }
            }

            throw new Exception("Invalid criterion type");
        }

        public static Order Create(Model.Criteria.Order o)
        {
            // Keeps the property name and direction; Ascending false gives a descending order.
            return new Order(o.PropertyName, o.Ascending);
        }
    }
}
