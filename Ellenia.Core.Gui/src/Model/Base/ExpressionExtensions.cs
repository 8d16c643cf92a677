using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Ellenia.Core.Gui.Model.Base
{
    /// <summary>
    /// Turns lambdas such as () =&gt; Customer.Name into property names or dotted binding paths.
    /// </summary>
    public static class ExpressionExtensions
    {
        public static string PropertyName<TProperty>(this Expression<Func<TProperty>> projection)
        {
            // Returns only the last member name: () => a.B.C gives "C". A body wrapped in a
            // conversion is not a MemberExpression, so the cast throws.
            return ((MemberExpression)(projection.Body)).Member.Name;
        }

        /// <summary>
        /// Returns the property paths needed to construct bindings.
        /// Usage:
        /// <example>
        /// <code>
        ///<TextBox Grid.Row="1" Grid.Column="1" Grid.ColumnSpan="5" 
        ///             Text="{Binding Path=_productDefinition.Description, ValidatesOnDataErrors=True}"/>
        /// // where the PropertyName is given by:
        /// vm => ._productDefinition.Description
        /// // will return correct path:
        /// _productDefinition.Description
        /// // as opposed to the wrong path '_productDefinition' returned by:
        /// vm => ._productDefinition
        /// </code>
        /// </example>
        /// </summary>
        /// <typeparam name="TPropertyType">target type</typeparam>
        /// <param name="expression">lambda expression</param>
        public static string GetBindingPropertyPath<TPropertyType>(this Expression<Func<TPropertyType>> expression)
        {
            var lambdaExpression = expression as LambdaExpression;
            // Any Expression<Func<...>> is already a LambdaExpression, so this check fails only
            // for null.
            if (lambdaExpression == null)
            {
                throw new ArgumentException("Expected LambdaExpression!");
            }

            return GetBindingPropertyPath(lambdaExpression);
        }

        /// <summary>
        /// Returns the property paths needed to construct bindings.
        /// Usage:
        /// <example>
        /// <code>
        ///<TextBox Grid.Row="1" Grid.Column="1" Grid.ColumnSpan="5" 
        ///             Text="{Binding Path=_productDefinition.Description, ValidatesOnDataErrors=True}"/>
        /// // where the PropertyName is given by:
        /// vm => ._productDefinition.Description
        /// // will return correct path:
        /// _productDefinition.Description
        /// // as opposed to the wrong path '_productDefinition' returned by:
        /// vm => ._productDefinition
        /// </code>
        /// </example>
        /// </summary>
        /// <typeparam name="TPropertyType">target type</typeparam>
        /// <param name="expression">lambda expression</param>
        public static string GetBindingPropertyPath<TPropertySource, TPropertyType>(this Expression<Func<TPropertySource, TPropertyType>> expression)
        {
            var lambdaExpression = expression as LambdaExpression;
            if (lambdaExpression == null)
            {
                throw new ArgumentException("Expected LambdaExpression!");
            }
            return GetBindingPropertyPath(lambdaExpression);
        }

        /// <summary>
        /// Returns the property paths needed to construct bindings.
        /// Usage:
        /// <example>
        /// <code>
        ///<TextBox Grid.Row="1" Grid.Column="1" Grid.ColumnSpan="5" 
        ///             Text="{Binding Path=_productDefinition.Description, ValidatesOnDataErrors=True}"/>
        /// // where the PropertyName is given by:
        /// vm => ._productDefinition.Description
        /// // will return correct path:
        /// _productDefinition.Description
        /// // as opposed to the wrong path '_productDefinition' returned by:
        /// vm => ._productDefinition
        /// </code>
        /// </example>
        /// </summary>
        /// <param name="expression">lambda expression</param>
        public static string GetBindingPropertyPath<TItem>(this Expression<Func<TItem, object>> expression)
        {
            var lambdaExpression = expression as LambdaExpression;
            if (lambdaExpression == null)
            {
                throw new ArgumentException("Expected LambdaExpression!");
            }
            return GetBindingPropertyPath(lambdaExpression);
        }
        
        private static string GetBindingPropertyPath(LambdaExpression lambdaExpression)
        {
            MemberExpression memberExpression;

            // A value-type property returned as object is wrapped in a Convert node. For example,
            // x => x.Count becomes Convert(x.Count), and the member is found by unwrapping it.
            if (lambdaExpression.Body is UnaryExpression)
            {
                var unaryExpression = lambdaExpression.Body as UnaryExpression;
                memberExpression = unaryExpression.Operand as MemberExpression;
            }
            else
            {
                memberExpression = lambdaExpression.Body as MemberExpression;
            }

            // Method calls, constants and other bodies are rejected here.
            if (memberExpression == null)
            {
                throw new ArgumentException("Body expression must be of type MemberExpression");
            }
            
            // Extract the right part (after "=>")
            return GetMemberExpressionPropertyPath(memberExpression);
        }

        private static string GetMemberExpressionPropertyPath(MemberExpression expression)
        {
            if (expression == null)
            {
                return string.Empty;
            }

            // Recurses into the owner of each member. The chain stops at the lambda parameter or a
            // constant, which are not MemberExpressions, so the path gets no prefix from them.
            string parentPropertyPath = GetMemberExpressionPropertyPath(
                expression.Expression as MemberExpression);

            var propertyInfo = expression.Member as PropertyInfo;
            // Every member in the chain must be a property. A field anywhere along the path
            // throws.
            if (propertyInfo != null)
            {
                // For example, Customer and then Name join to "Customer.Name".
                return string.IsNullOrEmpty(parentPropertyPath) ? propertyInfo.Name : string.Format("{0}.{1}", parentPropertyPath, propertyInfo.Name);
            }
            throw new ArgumentException("Invalid expression. Cannot extract property name.");
        }
    }
}
