/*
 * A criterion that passes a property name and a value unchanged to SimpleExpression.
 */
using System;
using System.Linq.Expressions;

namespace Ellenia.Pawnshop.Services.Model.Criteria
{
    [Serializable]
    public class Like : SimpleExpression
    {
        public Like(string propertyName, object value)
            : base(propertyName, value)
        {

        }
    }
}
