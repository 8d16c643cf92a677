/*
 * General helpers: a deep copy made by a binary serialization round trip, display formatting of a
 * boxed value, and a membership test against a list of arguments.
 */
namespace Ellenia.Core.Services.Model.Extensions
{
	using System.IO;
	using System.Linq;
	using System.Runtime.Serialization.Formatters.Binary;

	public static class ObjectExtensions
	{
		/// <summary>
		/// The object graph is written to memory and read back, so every object reachable from obj
		/// must be marked serializable, as the customer model classes are. A null obj returns
		/// default(T) without serializing.
		/// </summary>
		public static T DeepCopy<T>(this T obj)
		{
			if (ReferenceEquals(obj, null))
			{
				return default(T);
			}

			using (var stream = new MemoryStream())
			{
				var formatter = new BinaryFormatter();

				formatter.Serialize(stream, obj);
				stream.Position = 0;

                return (T)formatter.Deserialize(stream);
			}
		}
        public static string ValueToString(this object data)
        {
            // Dates give the short date of the current culture, decimals the "N" number format
            // with group separators, and anything else its own ToString.
            if (data is System.DateTime || data is System.DateTime?)
                return ((System.DateTime)data).ToShortDateString();
            else if (data is decimal)
                return ((decimal)data).ToString("N");
            else if (data is decimal?)
                return ((decimal?)data).Value.ToString("N");
            
            return data.ToString();
        }

		public static bool IsOneOf<T>(this T value, params T[] values)
		{
			// Comparison uses the default equality for T.
			return values.Contains(value);
		}
	}
}
