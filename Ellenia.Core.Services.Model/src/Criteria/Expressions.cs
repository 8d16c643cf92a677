/*
 * Builds query criteria as trees of small node objects. The Expression and Subqueries factories
 * create the nodes: comparisons, null checks, In, Not, And, Or and subquery tests. Each node only
 * holds the property names, values and children it is given, and none evaluates itself. And, Or
 * and Not nest other ICriterion nodes, so trees of any depth can be composed. MultiLike parses a
 * user string with '|' and '&' into such a tree, and Order holds a sort property and direction and
 * renders them as an SQL fragment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ellenia.Core.Services.Model.Criteria
{
  /// <summary>
  /// Binary node whose two children are kept exactly as given, with no null checks, and cannot be
  /// replaced after construction.
  /// </summary>
  [Serializable]
  public class And : ICriterion
  {
    public And(ICriterion lhs, ICriterion rhs)
    {
      Lhs = lhs;
      Rhs = rhs;
    }

    public ICriterion Lhs { get; }

    public ICriterion Rhs { get; }
  }

  [Serializable]
  public class Eq : SimpleExpression
  {
    public Eq(string propertyName, object value) : base(propertyName, value)
    {
    }
  }

  /// <summary>
  /// Static factories so callers can write Expression.Eq(...) and similar; each one returns a new
  /// node and validates nothing.
  /// </summary>
  public class Expression
  {
    public static Eq Eq(string propertyName, object value)
    {
      return new Eq(propertyName, value);
    }

    public static Ge Ge(string propertyName, object value)
    {
      return new Ge(propertyName, value);
    }

    public static Gt Gt(string propertyName, object value)
    {
      return new Gt(propertyName, value);
    }

    public static Le Le(string propertyName, object value)
    {
      return new Le(propertyName, value);
    }

    public static Lt Lt(string propertyName, object value)
    {
      return new Lt(propertyName, value);
    }

    public static Like Like(string propertyName, object value)
    {
      return new Like(propertyName, value);
    }

    /// <summary>
    /// Splits the value on '|' and '&amp;' and folds the pieces left to right with no operator
    /// precedence: each new piece becomes Lhs and the tree built so far becomes Rhs. For
    /// "a|b&amp;^c" it starts with Like(%a%), then builds Or(Like(%b%), Like(%a%)), then
    /// And(Not(Like(%c%)), that Or).
    /// </summary>
    public static ICriterion MultiLike(string property, string value)
    {
      // Split always yields one more piece than there are separators, and seps keeps the
      // separators in order, so seps[i++] never runs past its end; a null value throws here.
      var arr  = value.Split(new[] {'|', '&'});
      var seps = value.Where(x => x == '|' || x == '&').ToArray();

      // An empty value still splits into one empty piece, so the result is a single Like with the
      // pattern "%%"; two adjacent separators likewise produce an empty piece.
      var expr = LikeOrNotLike(property, arr.First());
      var i    = 0;
      foreach ( var x in arr.Skip(1) )
      {
        // Any separator other than '|' is '&', so that piece is joined to the tree with And.
        expr = (seps[i++] != '|') ? And(LikeOrNotLike(property, x), expr) : Or(LikeOrNotLike(property, x), expr);
      }

      return expr;
    }

    /// <summary>
    /// A leading '^' negates the piece, so "^x" becomes Not(Like "%x%"), while other pieces become
    /// Like "%x%". Only the first character is stripped, and a lone "^" gives Not(Like "%%").
    /// </summary>
    private static ICriterion LikeOrNotLike(string property, string value)
    {
      if ( !value.StartsWith("^") )
        return Like(property, "%" + value + "%");
      return Not(Like(property, "%" + value.Substring(1) + "%"));
    }

    /// <summary>
    /// Values keeps the reference to the caller's collection, so later changes to that collection
    /// show through the node.
    /// </summary>
    public static In In(string propertyName, ICollection values)
    {
      return new In(propertyName, values);
    }

    public static Not Not(ICriterion expression)
    {
      return new Not(expression);
    }

    public static IsNull IsNull(string propertyName)
    {
      return new IsNull(propertyName);
    }

    public static IsNotNull IsNotNull(string propertyName)
    {
      return new IsNotNull(propertyName);
    }

    public static Or Or(ICriterion lhs, ICriterion rhs)
    {
      return new Or(lhs, rhs);
    }

    public static And And(ICriterion lhs, ICriterion rhs)
    {
      return new And(lhs, rhs);
    }
  }

  [Serializable]
  public class Ge : SimpleExpression
  {
    public Ge(string propertyName, object value) : base(propertyName, value)
    {
    }
  }

  [Serializable]
  public class Gt : SimpleExpression
  {
    public Gt(string propertyName, object value) : base(propertyName, value)
    {
    }
  }

  [Serializable]
  public class In : ICriterion
  {
    public In(string propertyName, ICollection values)
    {
      PropertyName = propertyName;
      Values       = values;
    }

    public string     PropertyName { get; }
    public ICollection Values       { get; }
  }

  [Serializable]
  public class IsNotNull : ICriterion
  {
    public IsNotNull(string propertyName)
    {
      PropertyName = propertyName;
    }

    public string PropertyName { get; }
  }

  [Serializable]
  public class IsNull : ICriterion
  {
    public IsNull(string propertyName)
    {
      PropertyName = propertyName;
    }

    public string PropertyName { get; }
  }

  [Serializable]
  public class Le : SimpleExpression
  {
    public Le(string propertyName, object value) : base(propertyName, value)
    {
    }
  }

  [Serializable]
  public class Like : SimpleExpression
  {
    public Like(string propertyName, object value) : base(propertyName, value)
    {
    }
  }

  [Serializable]
  public class Lt : SimpleExpression
  {
    public Lt(string propertyName, object value) : base(propertyName, value)
    {
    }
  }

  [Serializable]
  public class Not : ICriterion
  {
    public Not(ICriterion expression)
    {
      Expression = expression;
    }

    public ICriterion Expression { get; }
  }

  [Serializable]
  public class Or : ICriterion
  {
    public Or(ICriterion lhs, ICriterion rhs)
    {
      Lhs = lhs;
      Rhs = rhs;
    }

    public ICriterion Lhs { get; }

    public ICriterion Rhs { get; }
  }

  /// <summary>
  /// Unlike the criterion nodes, Order can be changed after construction through its property
  /// setters.
  /// </summary>
  [Serializable]
  public class Order
  {
    private string _propertyName;
    private bool   _ascending;

    public Order(string propertyName, bool ascending)
    {
      _propertyName = propertyName;
      _ascending    = ascending;
    }

    public static Order Asc(string propertyName)
    {
      return new Order(propertyName, true);
    }

    public static Order Desc(string propertyName)
    {
      return new Order(propertyName, false);
    }

    public string PropertyName
    {
      get { return _propertyName; }
      set { _propertyName = value; }
    }

    public bool Ascending
    {
      get { return _ascending; }
      set { _ascending = value; }
    }

    /// <summary>
    /// Appends the direction to the property name used verbatim; for example,
    /// Order.Desc("Date").SQL is "Date DESC".
    /// </summary>
    public string SQL
    {
      get { return PropertyName + (Ascending ? " ASC" : " DESC"); }
    }
  }

  /// <summary>
  /// Shared base of Eq, Ge, Gt, Le, Lt and Like. The subclasses add nothing, so the node's class
  /// alone tells which comparison it stands for.
  /// </summary>
  [Serializable]
  public class SimpleExpression : ICriterion
  {
    public SimpleExpression(string propertyName, object value)
    {
      PropertyName = propertyName;
      Value        = value;
    }

    public string PropertyName { get; }

    public object Value { get; }
  }

  /// <summary>
  /// The four subquery nodes share one shape: a property, a detached property, a Type and a
  /// criteria list, all stored as given. They differ only by class, which tells whether the test is
  /// exists, not exists, in or not in.
  /// </summary>
  [Serializable]
  public class SubExists : ICriterion
  {
    public SubExists(string property, string detachedProperty, Type type, IList<ICriterion> criterions)
    {
      Property         = property;
      DetachedProperty = detachedProperty;
      Type             = type;
      Criterions       = criterions;
    }

    public string               Property         { get; }
    public string               DetachedProperty { get; }
    public Type                 Type             { get; }
    public IList<ICriterion>    Criterions       { get; }
  }

  [Serializable]
  public class SubIn : ICriterion
  {
    public SubIn(string property, string detachedProperty, Type type, IList<ICriterion> criterions)
    {
      Property         = property;
      DetachedProperty = detachedProperty;
      Type             = type;
      Criterions       = criterions;
    }

    public string Property { get; }
    public string DetachedProperty { get; }
    public Type Type { get; }
    public IList<ICriterion> Criterions { get; }
  }

  [Serializable]
  public class SubNotExists : ICriterion
  {
    public SubNotExists(string property, string detachedProperty, Type type, IList<ICriterion> criterions)
    {
      Property         = property;
      DetachedProperty = detachedProperty;
      Type             = type;
      Criterions       = criterions;
    }

    public string               Property         { get; }
    public string               DetachedProperty { get; }
    public Type                 Type             { get; }
    public IList<ICriterion>    Criterions       { get; }
  }

  [Serializable]
  public class SubNotIn : ICriterion
  {
    public SubNotIn(string property, string detachedProperty, Type type, IList<ICriterion> criterions)
    {
      Property         = property;
      DetachedProperty = detachedProperty;
      Type             = type;
      Criterions       = criterions;
    }

    public string               Property         { get; }
    public string               DetachedProperty { get; }
    public Type                 Type             { get; }
    public IList<ICriterion>    Criterions       { get; }
  }

  /// <summary>
  /// Factories for the four subquery nodes, mirroring Expression; the criteria list is passed
  /// through as the same reference.
  /// </summary>
  public class Subqueries
  {
    public static SubNotIn NotIn(string property, string detachedProperty, Type type, IList<ICriterion> criterion)
    {
      return new SubNotIn(property, detachedProperty, type, criterion);
    }

    public static SubIn In(string property, string detachedProperty, Type type, IList<ICriterion> criterion)
    {
      return new SubIn(property, detachedProperty, type, criterion);
    }

    public static SubExists Exists(string property, string detachedProperty, Type type, IList<ICriterion> criterion)
    {
      return new SubExists(property, detachedProperty, type, criterion);
    }

    public static SubNotExists NotExists(string property, string detachedProperty, Type type, IList<ICriterion> criterion)
    {
      return new SubNotExists(property, detachedProperty, type, criterion);
    }
  }
}
