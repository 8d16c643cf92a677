using NHibernate.Criterion;

namespace Ellenia.Core.Services
{
    /// <summary>
    /// A LIKE that ignores letter case, whatever the column's collation.
    /// </summary>
    public class LikeCollationExpression : InsensitiveLikeExpression
    {
        public LikeCollationExpression(string propertyName, string value)
            : base(propertyName, value)
        {
        }
    }
}
