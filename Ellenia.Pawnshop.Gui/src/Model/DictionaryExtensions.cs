using System.Collections.Generic;
using System.Linq;

namespace Ellenia.Pawnshop.Gui.Model
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// The choices of a filter's list with the empty choice first: key -1, shown blank, which
        /// the filters read as "any".
        /// </summary>
        public static IDictionary<int, string> WithEmpty(this IDictionary<int, string> items)
        {
            var result = new Dictionary<int, string> { { -1, "" } };
            foreach (var item in items.Where(x => x.Key != -1))
                result.Add(item.Key, item.Value);
            return result;
        }
    }
}
