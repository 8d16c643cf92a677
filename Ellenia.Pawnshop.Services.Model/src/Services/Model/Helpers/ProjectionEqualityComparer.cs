/*
 * Compares objects of one type by a key projected from each: Equals and GetHashCode both run the
 * projection and pass the keys to a key comparer. The static generic class only builds the
 * two-type comparer, and its Create lets the key type be inferred from the lambda.
 */
using System;
using System.Collections.Generic;

namespace Ellenia.Pawnshop.Services.Model.Helpers
{
    public static class ProjectionEqualityComparer<TSource>
    {
        public static ProjectionEqualityComparer<TSource, TKey> Create<TKey>(Func<TSource, TKey> projection)
        {
            return new ProjectionEqualityComparer<TSource, TKey>(projection);
        }
    }

    public class ProjectionEqualityComparer<TSource, TKey> : IEqualityComparer<TSource>
    {
        private readonly Func<TSource, TKey> projection;
        private readonly IEqualityComparer<TKey> comparer;

        public ProjectionEqualityComparer(Func<TSource, TKey> projection) 
            : this(projection, null)
        {
        }

        public ProjectionEqualityComparer(Func<TSource, TKey> projection, IEqualityComparer<TKey> comparer)
        {
            // A null comparer falls back to the default equality comparer for TKey, so the
            // one-argument constructor compares keys with their own Equals.
            this.comparer = comparer ?? EqualityComparer<TKey>.Default;
            this.projection = projection ?? throw new ArgumentNullException(nameof(projection));
        }

        public bool Equals(TSource x, TSource y)
        {
            // Two nulls are equal and a single null is unequal, so the projection is never called
            // with null here.
            if(x == null && y == null)
            {
                return true;
            }
            if(x == null || y == null)
            {
                return false;
            } 

            return this.comparer.Equals(this.projection(x), this.projection(y));
        }

        public int GetHashCode(TSource obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            return this.comparer.GetHashCode(this.projection(obj));
        }
    }
}
