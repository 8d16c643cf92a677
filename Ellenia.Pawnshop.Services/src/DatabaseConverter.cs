/*
 * Brings the Pawnshop database up to the schema embedded in this assembly as .sql resources. Run
 * starts a LocalDB instance when the data source names one, creates the database through master if
 * it is absent, then applies every Updates script not yet listed in the Updates table. Each script
 * is split on GO lines and run together with its Updates row inside one transaction scope. Run
 * returns the earliest date recorded in Updates, or the current time when none can be read.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Transactions;


namespace Ellenia.Pawnshop.Services
{
	public class DatabaseConverter
	{
		string _appVersion;
		string _connectionString;

		public DatabaseConverter(string connectionString, string appVersion)
		{
			_connectionString = connectionString;
			_appVersion = appVersion;
		}

		public DateTime Run()
		{
			var connection = new SqlConnectionStringBuilder(_connectionString);

			if (connection.DataSource.Contains("localdb"))
			{
				// For a data source like (localdb)\Inst, the last piece, Inst, is the instance
				// name.
				var parts = connection.DataSource.Split('\\');

				InitLocalDBInstance(parts.Last());
			}

			using (var ctx = new DataContext(_connectionString))
			{
				if (!ctx.DatabaseExists())
				{
					CreateDatabase();
				}
			}

			return ApplyUpdates();
		}

		void CreateDatabase()
		{
			var connection = new SqlConnectionStringBuilder(_connectionString) { InitialCatalog = "master" }.ConnectionString;

			using (var context = new DataContext(connection))
			{
				if (!context.DatabaseExists()) throw new Exception("Błąd połączenia do bazy danych");

				// Yields master.mdf's folder with its trailing separator. For C:\Data\master.mdf,
				// CHARINDEX gives 9, so SUBSTRING(1, 8) returns C:\Data\.
				var masterPaths = context.ExecuteQuery<string>(@"SELECT SUBSTRING(physical_name, 1, CHARINDEX(N'master.mdf', LOWER(physical_name)) - 1) FROM master.sys.master_files WHERE database_id = 1 AND file_id = 1");
				var masterPath = masterPaths.FirstOrDefault();

				var mdfPath = masterPath + "Pawnshop.mdf";
				var num = 1;

				// Tries Pawnshop1.mdf, Pawnshop2.mdf and so on until a name is free.
				while (File.Exists(mdfPath))
				{
					mdfPath = string.Format("{0}Pawnshop{1}.mdf", masterPath, num++);
				}

				// Single quotes are doubled so the path stays one SQL string literal.
				var script = string.Format("CREATE DATABASE Pawnshop ON PRIMARY ( NAME = N'Pawnshop', FILENAME = N'{0}')", mdfPath.Replace("'", "''"));

				context.CommandTimeout = 60;
				context.ExecuteCommand(script);
			}
		}

		DateTime ApplyUpdates()
		{
			using (var context = new DataContext(_connectionString))
			{
				DateTime? date = null;

				WaitForDatabase(context);

				var appliedUpdates = new string[0];

				try
				{
					var appliedUpdatesQuery = context.ExecuteQuery<string>("SELECT IdUpdate FROM Updates");
					appliedUpdates = appliedUpdatesQuery.ToArray();

					var dateQuery = context.ExecuteQuery<DateTime?>("SELECT Min(Date) FROM Updates");
					date = dateQuery.FirstOrDefault();
				}
				catch { }

				var updates = GetUpdates(appliedUpdates);

				foreach (var update in updates)
				{
					try
					{
						// Script commands and the Updates row commit together. An exception before
						// Complete rolls both back, wraps the error with the script key and stops
						// the remaining scripts.
						using (var transaction = new TransactionScope())
						{
							var commands = SplitCommands(update.Value);

							foreach (var command in commands)
							{
								context.ExecuteCommand(command);
							}

							// IDUpdate stores the key form that GetUpdates compares against on
							// later runs.
							context.ExecuteCommand("INSERT INTO Updates ([IDUpdate], [Date], [AppVersion], [Command]) VALUES ({0}, {1}, {2}, {3})", update.Key, DateTime.Now, _appVersion, update.Value);

							transaction.Complete();
						}
					}
					catch (Exception ex)
					{
						throw new Exception(string.Format("Błąd aktualizacji baz danych ({0})", update.Key), ex);
					}
				}

				return date == null ? DateTime.Now : date.Value;
			}
		}

		void WaitForDatabase(DataContext ctx)
		{
			int time = 0;

			// Checks up to 21 times, about one second apart, then returns without error even if
			// the database is still missing.
			while (!ctx.DatabaseExists() && time++ < 20)
			{
				Thread.Sleep(1000);
			}
		}

		string GetCreateScripts()
		{
			var fileName = GetType().Namespace + ".Updates.create.sql";
			var assembly = Assembly.GetExecutingAssembly();
			var stream = assembly.GetManifestResourceStream(fileName);
			var reader = new StreamReader(stream);
			return reader.ReadToEnd();
		}

		IDictionary<string, string> GetUpdates(string[] appliedUpdates)
		{
			var updatesDir = GetType().Namespace + ".Updates.";
			var extension = ".sql";

			var assembly = Assembly.GetExecutingAssembly();
			var names = assembly.GetManifestResourceNames().Where(x => x.StartsWith(updatesDir) && x.EndsWith(extension)).ToArray();
			var result = new Dictionary<string, string>();

			// Resource names already recorded in Updates are excluded, and the rest are sorted by
			// name, so naming decides the order of application.
			foreach (var name in names.Except(appliedUpdates.Select(x => updatesDir + x + extension)).OrderBy(x => x))
			{
				var stream = assembly.GetManifestResourceStream(name);
				var reader = new StreamReader(stream);

				// Key is the name without prefix and extension, e.g.
				// Ellenia.Pawnshop.Services.Updates.v_000102.sql gives v_000102.
				result.Add(name.Substring(updatesDir.Length, name.Length - updatesDir.Length - extension.Length), reader.ReadToEnd());
			}

			return result;
		}

		public static string GetVersion()
		{
			var updatesDir = typeof(DatabaseConverter).Namespace + ".Updates.v_";
			var extension = ".sql";

			var assembly = Assembly.GetExecutingAssembly();
		    var names = assembly.GetManifestResourceNames().Where(x => x.StartsWith(updatesDir) && x.EndsWith(extension));
		    // Requires at least one v_ resource. With none, name is null and the Replace call
		    // throws.
		    var name = names.OrderByDescending(x => x).FirstOrDefault();

		    name = name.Replace(updatesDir, "");

			// The first six characters after v_ with leading zeros trimmed, e.g. 000102 gives 102.
			return name.Substring(0, 6).TrimStart('0');
		}

		string[] SplitCommands(string command)
		{
			// In multiline mode, ^GO matches at the start of any line. The GO text is removed by
			// splitting, and blank pieces are dropped below.
			var regex = new Regex(@"^GO", RegexOptions.Multiline | RegexOptions.IgnoreCase);
			var result = regex.Split(command);
		    var queries = result.Select(x => x.Trim()).Where(x => !string.IsNullOrEmpty(x));

		    return queries.ToArray();
		}

		void InitLocalDBInstance(string instance)
		{
			// SqlLocalDB with argument i lists the existing instances on standard output.
			var psi = new ProcessStartInfo() { FileName = "SqlLocalDB", UseShellExecute = false, RedirectStandardOutput = true, Arguments = "i" };

			var process = Process.Start(psi);

			process.WaitForExit();

			var info = process.StandardOutput.ReadToEnd();

			// Plain substring test against the listing; only a missing instance is created.
			if (info.IndexOf(instance) == -1)
			{
                // The same Process object is restarted with new arguments for the create and start
                // steps.
                process.StartInfo.Arguments = "create \"" + instance + "\"";
				process.Start();
				process.WaitForExit();
			}

            process.StartInfo.Arguments = "start \"" + instance + "\"";
			process.Start();
			process.WaitForExit();
			process.StandardOutput.ReadToEnd();

		}

	}
}
