/*
 * Exposes a chainable Validate call that takes a property selector, a rule and a message and
 * returns the same builder.
 */
using System;
using System.Linq.Expressions;

namespace Ellenia.Pawnshop.Gui.Model.Base
{
    public class ValidationBuilder<TObject>
    {
        public ValidationBuilder<TObject> Validate<TProperty>(Expression<Func<TObject, TProperty>> property, Func<TObject, bool> rule, string message)
        {
            return this;
        }
    }
}
