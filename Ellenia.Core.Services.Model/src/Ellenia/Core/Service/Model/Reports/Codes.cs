/*
 * Base for report field sets: a subclass maps one item to named values, and this class turns them
 * into a prefixed dictionary for one item or a DataTable for a list.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ellenia.Core.Service.Model.Reports;

namespace Ellenia.Core.Service.Model.Reports
{
	public class Codes<T>
	where T : new()
	{
		public const string _lp = "lp";

		public readonly string _prefix;

		public Codes(string prefix)
		{
			_prefix = prefix;
		}

		public IDictionary<string, object> GetItemCodes(T item)
		{
			if (item == null)
				return new Dictionary<string, object>();

			return GetCodes(item)
				.ToDictionary(x => $"{_prefix}_{x.Key}", y => y.Value);
		}

		public DataTable GetTableCodes(IList<T> items, bool hideLastTableLp = false)
		{
			DataTable table = new DataTable(_prefix);
			table.Columns.Add(_lp);
			// Columns come from a default-constructed T and row values are matched to them by
			// position, so GetCodes must return the same keys in the same order for every item.
			foreach (string code in GetCodes(new T()).Keys)
			{
				table.Columns.Add(code, typeof(object));
			}

			var i = 0;
			var n = items.Count;
			foreach (T item in items)
			{
				var row = new List<object>();
				// Rows are numbered "1.", "2.", ...; with the flag set the last row gets an empty
				// number, e.g. three items give "1.", "2.", "".
				row.Add(hideLastTableLp && (i == n - 1)
					? ""
					: $"{++i}."
				);
				row.AddRange(GetCodes(item).Values);

				table.Rows.Add(row.ToArray());
			}

			return table;
		}

		protected virtual IDictionary<string, object> GetCodes(T item)
		{
			return new Dictionary<string, object>();
		}

		protected string Lines(params string[] args)
		{
			return Join(System.Environment.NewLine, args);
		}

		protected string Join(string separator, params string[] args)
		{
			// Null and empty parts are dropped, so Join(", ", "a", null, "b") gives "a, b".
			return string.Join(separator, 
				args.Where(x => !string.IsNullOrEmpty(x)).ToArray());
		}
	}
}
