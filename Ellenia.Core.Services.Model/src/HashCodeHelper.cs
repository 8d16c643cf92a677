/*
 * Folds integers into one hash, FNV-1 style: multiply then XOR, wrapping on overflow.
 */
namespace Ellenia.Core.Services.Model
{
	public static class HashCodeHelper
	{
		public static int Get(params int[] ids)
		{
			int hash = unchecked((int)2166136261);
			foreach (int id in ids)
			{
				unchecked
				{
					hash = (hash * 16777619) ^ id;
				}
			}
			return hash;
		}
	}
}
