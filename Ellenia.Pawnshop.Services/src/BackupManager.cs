/*
 * Keeps timestamped SQL Server backups of the Pawnshop database in one folder. The constructor
 * makes sure the folder exists. IsBackupRequired reads the timestamp out of each .bak name, prunes
 * older files and reports whether today has no backup yet. CreateBackup writes a file named with
 * the current time in the same format. RestoreBackup and DropDatabase switch the connection to the
 * master catalog, so the session is not using Pawnshop while it is restored or dropped.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Services
{
	public class BackupManager
	{
		string _backupPath;
		string _connectionString;

		public BackupManager(string backupPath, string connectionString)
		{
			// Removing a trailing backslash keeps the offset in GetBackupsInfo (path length plus
			// one separator) on the first character of the file name.
			_backupPath = backupPath.TrimEnd('\\');
			_connectionString = connectionString;

			if (!Directory.Exists(_backupPath))
			{
				Directory.CreateDirectory(_backupPath);
			}
		}

		IList<BackupInfo> GetBackupsInfo()
		{
			// The wildcard matches the eight-digit, underscore, six-digit names that CreateBackup
			// writes. For a folder C:\B (4 chars), a 24-char path gives Substring(5, 24-4-5=15),
			// which drops the separator and ".bak". A name that matches the wildcard but is not a
			// valid date makes ParseExact throw.
			var files = Directory.GetFiles(_backupPath, "????????_??????.bak");

			return files
				.Select(x => new BackupInfo { Path = x, Date = DateTime.ParseExact(x.Substring(_backupPath.Length + 1, x.Length - _backupPath.Length - 5), "yyyyMMdd_HHmmss", null) })
				.OrderByDescending(x => x.Date)
				.ToList();
		}

		public bool IsBackupRequired()
		{
			var backups = GetBackupsInfo();
			// Taken before pruning; it is the newest backup, and pruning never deletes it.
			var last = backups.FirstOrDefault();

			// Only with 16 or more files are all but the newest 10 deleted. With 16 files, 6 are
			// removed; with 15, none are.
			if (backups.Count > 15)
			{
				foreach (var backup in backups.Skip(10))
				{
					File.Delete(backup.Path);
				}
			}

			// True when there is no backup or the newest one is from before midnight today.
			return last == null || last.Date < DateTime.Today;
		}

		public void CreateBackup()
		{
			using (var context = new DataContext(_connectionString))
			{
				if (!context.DatabaseExists()) return;

				var sql = @"BACKUP DATABASE [Pawnshop] TO DISK = {0}";
				var file = Path.Combine(_backupPath, DateTime.Now.ToString("yyyyMMdd_HHmmss")) + ".bak";

				// Seconds; a backup can outlast the default command timeout.
				context.CommandTimeout = 300;
				context.ExecuteCommand(sql, file);
			}
		}

		public void RestoreBackup(string backupFile)
		{
			// Replaces the Initial Catalog value case-insensitively, so the commands run from
			// master.
			var connection = Regex.Replace(_connectionString, @"Initial Catalog=[^;]*", "Initial Catalog=master", RegexOptions.IgnoreCase);

			using (var context = new DataContext(connection))
			{
				if (!context.DatabaseExists()) return;

                var sql = @"RESTORE DATABASE [Pawnshop] FROM  DISK = {0} WITH  FILE = 1,  NOUNLOAD,  REPLACE";

				context.CommandTimeout = 300;
				context.ExecuteCommand(sql, backupFile);
			}
		}

		public void DropDatabase()
		{
			var connection = Regex.Replace(_connectionString, @"Initial Catalog=[^;]*", "Initial Catalog=master", RegexOptions.IgnoreCase);

			using (var context = new DataContext(connection))
			{
				if (!context.DatabaseExists()) return;
				
				context.CommandTimeout = 300;
				context.ExecuteCommand(@"EXEC msdb.dbo.sp_delete_database_backuphistory @database_name = N'Pawnshop'");
                // ROLLBACK IMMEDIATE rolls back and disconnects other sessions so that the DROP
                // below is not blocked.
                context.ExecuteCommand(@"ALTER DATABASE [Pawnshop] SET SINGLE_USER WITH ROLLBACK IMMEDIATE");
                context.ExecuteCommand(@"ALTER DATABASE [Pawnshop] SET SINGLE_USER");
                context.ExecuteCommand(@"DROP DATABASE [Pawnshop]");
			}
		}
	}
}
