namespace Ellenia.Core.Services.Model.Extensions
{
	using System;
	using System.Collections.Generic;

	public static class IEnumerableExtensions
	{
		/// Takes elements until the provided predicate is false.
		/// If predicate evaluates to false after returning some element – next to be evaluated element will be ignored, not returned etc.
		public static IEnumerable<T> MagicTakeWhile<T>(this IEnumerable<T> data, Func<T, bool> predicate)
		{
			foreach (var item in data)
			{
				yield return item;

				// The predicate runs after the yield, so the first element that fails is still
				// returned. For example, 1,2,5,3 with x < 4 gives 1,2,5.
				if (!predicate(item))
				{
					break;
				}
			}
		}

		public static void Foreach<T>(this IEnumerable<T> enumeration, Action<T> action)
		{
			// The action runs for each element at once, in order. An exception stops the loop
			// partway through.
			foreach (T item in enumeration)
			{
				action(item);
			}
		}
	}
}
