/*
 * Creates, updates, backs up, restores and drops a SQL Server database named Pawnshop through LINQ
 * to SQL raw commands. Update starts a LocalDB instance when the data source names one, and
 * creates the database through master if it is missing. It then runs each embedded .sql script
 * under the Updates resource folder that the Updates table does not yet list. Create, restore and
 * drop connect to master by swapping the Initial Catalog in the connection string. New data and
 * log files are placed next to master's own files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Data.SqlClient;
using System.Data.Linq;
using System.IO;
using System.Reflection;
using System.Transactions;

namespace Ellenia.Pawnshop.Services
{
    public class DatabaseManager
    {
        private string _connectionString;

        public DatabaseManager(string connectionString)
        {
            _connectionString = connectionString;
        }

        public DateTime Update(string appVersion)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(_connectionString);
            // Contains is case-sensitive. For a data source such as (localdb)\Shop, the text after
            // the last backslash, Shop, is the instance to start.
            if (builder.DataSource.Contains("localdb"))
            {
                string[] names = builder.DataSource.Split('\\');
                InitLocalDBInstance(names.Last());
            }

            bool databaseExists = false;
            using (DataContext ctx = new DataContext(_connectionString))
            {
                databaseExists = ctx.DatabaseExists();
                if (!databaseExists)
                    CreateDatabase();
            }

            // A database created just now has no Updates rows to read, so reading is skipped and
            // every script is applied.
            return ApplyUpdates(appVersion, !databaseExists);
        }

        private void CreateDatabase()
        {
            // The catalog name runs to the next semicolon or the end, so a last entry without one
            // is swapped too.
            string connectionString = Regex.Replace(_connectionString, @"Initial Catalog=[^;]*", "Initial Catalog=master", RegexOptions.IgnoreCase);

            using(DataContext ctx = new DataContext(connectionString))
            {
                if (!ctx.DatabaseExists())
                    throw new Exception("Błąd połączenia do bazy danych");


                var fileInfo = GetDatabaseFileInfo(ctx, "Pawnshop");

                string createDatabaseCmd = string.Format(@"CREATE DATABASE Pawnshop ON ( NAME = N'Pawnshop', FILENAME = N'{0}') LOG ON (NAME = N'Pawnshop_log', FILENAME = N'{1}')", fileInfo.DataFile, fileInfo.LogFile);

                ctx.CommandTimeout = 60;
                // The timeout is raised to sixty seconds for this command and the one that
                // follows.
                ctx.ExecuteCommand(createDatabaseCmd);
                ctx.ExecuteCommand(@"ALTER DATABASE Pawnshop SET AUTO_CLOSE OFF WITH NO_WAIT"); // wymagane dla localdb, bez tego ustawienia po pierwszym uruchomieniu nie można podłączyć się do bazy
            }

        }

        private DateTime ApplyUpdates(string appVersion, bool newCreatedDatabase)
        {
            using (DataContext ctx = new DataContext(_connectionString))
            {

                // Earliest recorded update date, returned to the caller. It stays null for a new
                // database, and then the current time is returned.
                DateTime? baseDate = null;

                // upewnijmy się, że baza danych utworzona i można podłączyć przed wykonaniem poleceń
                WaitForDatabase(ctx);

                string[] appliedUpdates = new string[0];
                if (!newCreatedDatabase)
                {
                    // odczytanie listy zastosowanych aktualizacji bazy danych
                    try
                    {
                        // If the first query throws, the empty list stays and every embedded
                        // script counts as pending. Errors from either query are swallowed.
                        appliedUpdates = ctx.ExecuteQuery<string>("SELECT IdUpdate FROM Updates").ToArray();
                        baseDate = ctx.ExecuteQuery<DateTime?>("SELECT Min(Date) FROM Updates").FirstOrDefault();
                    }
                    catch { }
                }

                IDictionary<string, string> updates = GetUpdates(appliedUpdates);
                foreach (var item in updates)
                {
                    try
                    {
                        // Each script's commands and its Updates row run in one scope that commits
                        // only at Complete. An exception skips Complete, so that scope is not
                        // committed, while scripts finished earlier keep their committed scopes.
                        using (TransactionScope ts = new TransactionScope())
                        {
                            string[] commandLines = SplitCommands(item.Value);
                            foreach (string line in commandLines)
                                ctx.ExecuteCommand(line);

                            // The placeholders are sent as parameters. The key is the resource
                            // name without the folder prefix and .sql, and the full script text is
                            // stored with it.
                            ctx.ExecuteCommand(@"INSERT INTO Updates ([IDUpdate], [Date], [AppVersion], [Command]) VALUES ({0}, {1}, {2}, {3})", item.Key, DateTime.Now, appVersion, item.Value);
                            ts.Complete();
                        }
                    }
                    catch (Exception e)
                    {
                        // The first failing script stops the loop and no later script runs; the
                        // key in the message shows which one failed.
                        throw new Exception(string.Format("Błąd aktualizacji baz danych ({0})", item.Key), e);
                    }
                }

                return (baseDate != null) ? baseDate.Value : DateTime.Now;
            }
        }

        private void WaitForDatabase(DataContext ctx)
        {
            int retry = 0;
            // Polls once a second, at most 20 times, then returns even if the database is still
            // not visible.
            while (!ctx.DatabaseExists() && retry++ < 20)
                System.Threading.Thread.Sleep(1000);
        }

        private string GetCreateScripts()
        {
            // Reads the whole embedded resource Updates.create.sql in this type's namespace as one
            // string.
            string sqlResource = this.GetType().Namespace + ".Updates.create.sql";
            Assembly assembly = Assembly.GetExecutingAssembly();
            Stream resStream = assembly.GetManifestResourceStream(sqlResource);
            StreamReader reader = new StreamReader(resStream);
            return reader.ReadToEnd();
        }

        /// <summary>
        /// Pobranie wszystkich poleceń dla aktualizacji bazy
        /// </summary>
        private IDictionary<string, string> GetUpdates(string[] appliedUpdates)
        {
            string updatesDir = this.GetType().Namespace + ".Updates.";
            string extension = ".sql";

            Assembly assembly = Assembly.GetExecutingAssembly();

            string[] resourceNames = (from names in assembly.GetManifestResourceNames()
                                      let names2 = names
                                      where names2.StartsWith(updatesDir)
                                      where names2.EndsWith(extension)
                                      select names2).ToArray();

            Dictionary<string, string> ret = new Dictionary<string, string>();
            // Applied ids are turned back into full resource names so they can be removed. The
            // remaining names are sorted, so zero-padded numbers keep their sequence.
            foreach (string sqlResource in from names in resourceNames.Except(from aplid in appliedUpdates
                                                                              let names2 = updatesDir + aplid + extension
                                                                              select names2)
                                           orderby names
                                           select names)
            {
                Stream resStream = assembly.GetManifestResourceStream(sqlResource);
                StreamReader reader = new StreamReader(resStream);

                // Example: Ellenia.Pawnshop.Services.Updates.v_000105.sql gives the key v_000105,
                // which is later stored as IdUpdate.
                ret.Add(sqlResource.Substring(updatesDir.Length, sqlResource.Length - updatesDir.Length - extension.Length), reader.ReadToEnd());
            }

            return ret;
        }

        public static string GetVersion()
        {
            string updatesDir = typeof(DatabaseManager).Namespace + ".Updates.v_";
            string extension = ".sql";

            Assembly assembly = Assembly.GetExecutingAssembly();

            // Descending name order puts the highest v_ resource first.
            string ret = (from names in assembly.GetManifestResourceNames()
                                      let names2 = names
                                      where names2.StartsWith(updatesDir)
                                      where names2.EndsWith(extension)
                                      orderby names2 descending
                                      select names2).FirstOrDefault();

            // Example: a resource ending Updates.v_000105_fix.sql leaves 000105_fix.sql, then
            // 000105, then 105.
            return ret.Replace(updatesDir, "").Substring(0, 6).TrimStart('0');
        }


        private string[] SplitCommands(string command)
        {
            // Multiline makes ^ match at each line start, so every line beginning with GO, in any
            // letter case, ends a batch. Any text after GO on that line goes into the next chunk.
            Regex regex = new Regex("^GO", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            string[] lines = regex.Split(command);

            // Example: the three lines A, GO, B give the chunks A and B; blank chunks are dropped.
            return lines.Select(x => x.Trim()).Where(x => !string.IsNullOrEmpty(x)).ToArray();
        }

        private void InitLocalDBInstance(string instance)
        {
            // Quotes are stripped here, and the name is wrapped in quotes again for the create and
            // start arguments.
            instance = instance.Replace("\"", string.Empty);

            Process process = Process.Start(new ProcessStartInfo
                {
                    FileName = "SqlLocalDB",
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    Arguments = "i",
                });

            process.WaitForExit();

            string result = process.StandardOutput.ReadToEnd();
            // The instance list from the i command is searched as plain text, so a name contained
            // in another instance's name also counts as present.
            if (result.IndexOf(instance) == -1)
            {
                process.StartInfo.Arguments = "create \"" + instance + "\"";
                // The same Process object is restarted with new arguments for create and then for
                // start. Start runs even when the instance already existed.
                process.Start();
                process.WaitForExit();
            }

            process.StartInfo.Arguments = "start \"" + instance + "\"";
            process.Start();
            process.WaitForExit();
            process.StandardOutput.ReadToEnd();
        }

        public string CreateBackup(string backupPath)
        {
            using (DataContext ctx = new DataContext(_connectionString))
            {
                if (!ctx.DatabaseExists())
                    return null;

                // The name is built from the current local time as yyyyMMdd_HHmmss.bak. Only this
                // name is returned, not the full path, and null means there is no database.
                string cmdFilename = string.Format("{0}.bak", DateTime.Now.ToString("yyyyMMdd_HHmmss"));

                ctx.CommandTimeout = 300;
                ctx.ExecuteCommand(@"BACKUP DATABASE [Pawnshop] TO DISK = {0}", Path.Combine(backupPath, cmdFilename));

                return cmdFilename;
            }
        }

        public void RestoreBackup(string backupFile)
        {
            string connectionString = Regex.Replace(_connectionString, @"Initial Catalog=[^;]*", "Initial Catalog=master", RegexOptions.IgnoreCase);
            using (DataContext ctx = new DataContext(connectionString))
            {
                if (!ctx.DatabaseExists())
                    return ;

                var fileInfo = GetDatabaseFileInfo(ctx, "Pawnshop");

                ctx.CommandTimeout = 300;
                // REPLACE overwrites an existing Pawnshop database. The logical files are moved to
                // free paths from GetDatabaseFileInfo, and FILE = 1 takes the first backup set in
                // the file.
                ctx.ExecuteCommand(@"RESTORE DATABASE [Pawnshop] FROM DISK = {0} WITH  FILE = 1, MOVE N'Pawnshop' TO {1}, MOVE N'Pawnshop_log' TO {2}, NOUNLOAD,  REPLACE", backupFile, fileInfo.DataFile, fileInfo.LogFile);
            }
        }

        private DataFileInfo GetDatabaseFileInfo(DataContext ctx, string name)
        {
            // Takes the folder of the master database's primary data file (database_id 1, file_id
            // 1) by cutting physical_name just before master.mdf, which is found
            // case-insensitively.
            string path = ctx.ExecuteQuery<string>(@"SELECT SUBSTRING(physical_name, 1, CHARINDEX(N'master.mdf', LOWER(physical_name)) - 1) FROM master.sys.master_files WHERE database_id = 1 AND file_id = 1")
                .FirstOrDefault();

            int i = 1;
            string dataPath = Path.Combine(path, name + ".mdf");
            // File.Exists checks paths on the machine running this code. For example, if
            // Pawnshop.mdf exists, Pawnshop1.mdf and then Pawnshop2.mdf are tried; the data and
            // log counters are independent.
            while (File.Exists(dataPath))
                dataPath = Path.Combine(path, string.Format("{0}{1}.mdf", name, i++));

            i = 1;
            string logPath = Path.Combine(path, name + "_log.ldf");
            while (File.Exists(logPath))
                logPath = Path.Combine(path, string.Format("{0}{1}_log.ldf", name, i++));

            return new DataFileInfo
              {
                  DataFile = dataPath,
                  LogFile = logPath
              };
        }

        private class DataFileInfo
        {
            public string DataFile { get; set; }
            public string LogFile { get; set; }
        }

        public void DropDatabase()
        {
            string connectionString = Regex.Replace(_connectionString, @"Initial Catalog=[^;]*", "Initial Catalog=master", RegexOptions.IgnoreCase);
            using (DataContext ctx = new DataContext(connectionString))
            {
                if (!ctx.DatabaseExists())
                    return;

                ctx.CommandTimeout = 300;
                // Backup history is removed first. SINGLE_USER WITH ROLLBACK IMMEDIATE then ends
                // other connections and rolls back their work, so those connections do not block
                // the drop.
                ctx.ExecuteCommand("EXEC msdb.dbo.sp_delete_database_backuphistory @database_name = N'Pawnshop'");
                ctx.ExecuteCommand("ALTER DATABASE [Pawnshop] SET SINGLE_USER WITH ROLLBACK IMMEDIATE");
                ctx.ExecuteCommand("ALTER DATABASE [Pawnshop] SET SINGLE_USER");
                ctx.ExecuteCommand(@"DROP DATABASE [Pawnshop]");
            }
        }
    }
}
