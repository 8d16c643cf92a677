using System;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// The text filters of the <see cref="EditFilterMode"/> values. Each returned predicate takes
    /// the search text and an item text and tells whether the item matches. A null item never
    /// matches; an empty search matches every item. None gives a filter that matches everything.
    /// </summary>
    public static class AutoCompleteSearch
    {
        public static EditFilterPredicate<string> GetFilter(EditFilterMode mode)
        {
            switch (mode)
            {
                case EditFilterMode.StartsWith:
                    return (search, item) => Check(search, item, (s, i) => i.StartsWith(s, StringComparison.CurrentCultureIgnoreCase));
                case EditFilterMode.StartsWithCaseSensitive:
                    return (search, item) => Check(search, item, (s, i) => i.StartsWith(s, StringComparison.CurrentCulture));
                case EditFilterMode.Contains:
                    return (search, item) => Check(search, item, (s, i) => i.IndexOf(s, StringComparison.CurrentCultureIgnoreCase) >= 0);
                case EditFilterMode.ContainsCaseSensitive:
                    return (search, item) => Check(search, item, (s, i) => i.IndexOf(s, StringComparison.CurrentCulture) >= 0);
                case EditFilterMode.EndsWith:
                    return (search, item) => Check(search, item, (s, i) => i.EndsWith(s, StringComparison.CurrentCultureIgnoreCase));
                case EditFilterMode.EndsWithCaseSensitive:
                    return (search, item) => Check(search, item, (s, i) => i.EndsWith(s, StringComparison.CurrentCulture));
                case EditFilterMode.Equals:
                    return (search, item) => Check(search, item, (s, i) => string.Equals(s, i, StringComparison.CurrentCultureIgnoreCase));
                case EditFilterMode.EqualsCaseSensitive:
                    return (search, item) => Check(search, item, (s, i) => string.Equals(s, i, StringComparison.CurrentCulture));
                default:
                    return (search, item) => true;
            }
        }

        private static bool Check(string search, string item, Func<string, string, bool> match)
        {
            if (item == null) return false;
            if (string.IsNullOrEmpty(search)) return true;
            return match(search, item);
        }
    }
}
