/*
 * Provides a generic deep copy that sends an object through BinaryFormatter in memory; every
 * object it reaches must be serializable.
 */
using System.Linq.Expressions;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace Ellenia.Pawnshop.Services.Model
{
    public static class Extensions
    {
        /// <summary>
        /// Deep copy object using binary serialization.
        /// </summary>
        public static T DeepCopy<T>(this T obj)
        {
            if (obj == null)
                return default(T);

            using (var ms = new MemoryStream())
            {
                var bf = new BinaryFormatter();
                bf.Serialize(ms, obj);
                // Rewinds the stream so Deserialize starts at the beginning instead of reading
                // from the end.
                ms.Position = 0;
                return (T)bf.Deserialize(ms);
            }
        }
    }
}
