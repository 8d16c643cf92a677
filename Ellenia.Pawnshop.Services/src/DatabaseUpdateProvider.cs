/*
 * Reads SQL scripts embedded as manifest resources in the given assembly and turns them into
 * UpdateInfo entries for a database updater. Resources are matched by .sql suffix and by prefixes
 * built from this object's namespace plus Updates or Views. GetUpdates returns unapplied update
 * scripts in name order, then, when a views version is given, every view script and a marker
 * entry.
 */
#region

using System;
using System.Linq;
using System.Reflection;
using System.IO;
using Ellenia.Core.Services;

#endregion

namespace Ellenia.Pawnshop.Services
{
	public class DatabaseUpdateProvider : IDatabaseUpdatesProvider
	{
		private readonly Assembly _assembly;
		private readonly string _updatesDir;
		private readonly string _viewsDir;
		private readonly string _extension = ".sql";

		public DatabaseUpdateProvider(Assembly assembly)
		{
			_assembly = assembly;
			_updatesDir = GetType().Namespace + ".Updates.";
			_viewsDir = GetType().Namespace + ".Views.";
		}

		public System.Collections.Generic.IList<UpdateInfo> GetUpdates(string[] appliedUpdates, string viewsVersion)
		{
			// Applied names arrive bare, so they are widened to full resource names before being
			// subtracted.
			string[] names = GetNames(_updatesDir)
				.Except(appliedUpdates.Select(x => _updatesDir + x + _extension))
				.OrderBy(x => x)
				.ToArray();

			var result = new System.Collections.Generic.List<UpdateInfo>();
			AddUpdates(result, _updatesDir, names, false);

			if (!string.IsNullOrEmpty(viewsVersion))
			{
				AddUpdates(result, _viewsDir, GetNames(_viewsDir), true);

				result.Add(new UpdateInfo
				{
					Name = viewsVersion,
					Script = "--UPDATE VIEWS--",
					IsFixed = false
				});
			}

			return result;
		}

		public string GetLastVersion()
		{
			string dir = _updatesDir + "v_";
			// Example: prefix plus v_00012.sql leaves 00012 after the five-character cut, then 12
			// once leading zeros are trimmed.
			return _assembly
				.GetManifestResourceNames()
				.Where(x => x.StartsWith(dir) && x.EndsWith(_extension))
				.OrderByDescending(x => x)
				.FirstOrDefault()
				.Replace(dir, "")
				.Substring(0, 5)
				.TrimStart('0');
		}

		private string[] GetNames(string dir)
		{
			return _assembly
				.GetManifestResourceNames()
				.Where(x => x.StartsWith(dir) && x.EndsWith(_extension))
				.OrderBy(x => x)
				.ToArray();
		}

		private void AddUpdates(System.Collections.Generic.List<UpdateInfo> updates, string dir, string[] names, bool isFixed)
		{
			foreach (var name in names)
			{
                using (Stream stream = _assembly.GetManifestResourceStream(name))
                {
                    using (var reader = new StreamReader(stream))
                    {
                        // The stored name drops prefix and .sql, the same bare form GetUpdates
                        // expects in appliedUpdates.
                        updates.Add(new UpdateInfo {Name = name.Substring(dir.Length, name.Length - dir.Length - _extension.Length), Script = reader.ReadToEnd(), IsFixed = isFixed});
                    }
                }
			}
		}
	}
}
