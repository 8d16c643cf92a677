/*
 * Maintains a SQL Server database and its archive databases through LINQ to SQL DataContext
 * commands: creation, scripted schema updates, backup, restore, dropping, index rebuild and
 * archiving. Update creates the database through master if it is missing, then runs each pending
 * script from the updates provider in its own transaction and records it in the Updates table.
 * Archive databases use the main name plus "Archive" and an optional suffix, which backups carry
 * in their .arc extension, so CreateArchiveBackup and RestoreBackup can map files and databases
 * back and forth. Server-level work goes through a connection string pointed at master. New data
 * and log files are placed beside master.mdf under names that no existing file uses.
 */
using System;
using System.Data.Linq;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Transactions;
using log4net;
using System.Data.SqlClient;

namespace Ellenia.Core.Services
{
    public class DatabaseManager
    {
        /// <summary>
        /// Supplies the update scripts to run, given the IDs already applied and an optional
        /// temporary name.
        /// </summary>
        private readonly IDatabaseUpdatesProvider _updateProvider;
        private readonly ILog _logger;
        private readonly string _connectionString;
        private readonly string _databaseName;
        private readonly string _archiveName;

        public DatabaseManager(string connectionString, IDatabaseUpdatesProvider updateProvider, ILog logger)
        {
            _updateProvider = updateProvider;
            _connectionString = connectionString;
            // SqlConnection only parses the string here, so the catalog name is read without
            // connecting. For Initial Catalog=Main, the names become Main and MainArchive.
            _databaseName = new SqlConnection(_connectionString).Database;
            _archiveName = _databaseName + "Archive";
            _logger = logger;
        }

        /// <summary>
        /// Returns the database's creation date, taken from the earliest Updates row, or the
        /// current time for a new database or when Updates gave no date. Throws LicenceException
        /// for an expired demo database.
        /// </summary>
        public DateTime Update(Version appVersion, bool isDemo)
        {
            // sprawdź czy baza danych istnieje - w przeciwnym wypadku utwórz ją
            bool databaseExists = false;
            using (var ctx = new DataContext(_connectionString))
            {
                databaseExists = ctx.DatabaseExists();
                if (!databaseExists)
                {
                    CreateDatabase();
                }
            }

            // A database created just now skips reading the Updates table and skips the demo age
            // check.
            return ApplyUpdates(appVersion, !databaseExists, isDemo);
        }

        public int DatabaseSize()
        {
            return DatabaseSize(_databaseName);
        }

        private int DatabaseSize(string name)
        {
            using (var ctx = new DataContext(_connectionString))
            {
                // The code treats engine edition 5 as Azure, where sys.database_files describes
                // the connected database, so name goes unused in that branch.
                var isAzure = ctx.ExecuteQuery<int>("SELECT SERVERPROPERTY('EngineEdition')").FirstOrDefault() == 5;

                // size counts 8 KB pages, so *8/1024 gives megabytes: 12800 pages make 100 MB.
                // Type 0 keeps data files only and leaves logs out.
                var cmdSize = isAzure
                    ? "SELECT SUM(size * 8 / 1024) FROM sys.database_files WHERE type = 0"
                    : "SELECT size * 8 / 1024 FROM sys.master_files WHERE type = 0 AND database_id = DB_ID({0})";
                return ctx.ExecuteQuery<int>(cmdSize, name).FirstOrDefault();
            }
        }

        private string MasterConnectionString
        {
            get
            {
                // Points the same server credentials at master, also when the catalog is the last
                // entry without a terminating semicolon.
                return Regex.Replace(_connectionString, @"Initial Catalog=[^;]*", "Initial Catalog=master", RegexOptions.IgnoreCase);
            }
        }

        /// <summary>
        /// Fails with its own message when the master database is not found through the master
        /// connection.
        /// </summary>
        private void CreateDatabase()
        {
            _logger.Info("Creating database");

            // podłącz sie do bazy master i utwórz domyślną bazę danych
            using (var ctx = new DataContext(MasterConnectionString))
            {
                if (!ctx.DatabaseExists())
                    throw new Exception("Błąd połączenia do bazy danych");

                var fi = GetDatabaseFileInfo(ctx, _databaseName);
                ctx.CommandTimeout = 60;
                // The files go to the free paths chosen by GetDatabaseFileInfo. AUTO_CLOSE OFF
                // keeps the database open between connections.
                ctx.ExecuteCommand(String.Format(@"CREATE DATABASE [{0}] ON ( NAME = N'{0}', FILENAME = N'{1}') LOG ON (NAME = N'{0}_log', FILENAME = N'{2}');
                        ALTER DATABASE [{0}] SET AUTO_CLOSE OFF WITH NO_WAIT;", 
                    _databaseName, fi.DataFile, fi.LogFile));
            }
        }

        class DataFileInfo
        {
            public string DataFile { get; set; }
            public string LogFile { get; set; }
            public long Size { get; set; }
        }

        class BackupFileInfo
        {
            public string LogicalName { get; set; }
            public string LogicalLogName { get; set; }
        }

        /// <summary>
        /// Receives the rows of RESTORE FILELISTONLY, mapped by column name; only LogicalName and
        /// Type are read.
        /// </summary>
        class BackupFileList
        {
            public string LogicalName { get; set; }
            public string Type { get; set; }
        }

        private DateTime ApplyUpdates(Version appVersion, bool newCreatedDatabase, bool isDemo)
        {
            _logger.Info("Apply updates");

            using (var ctx = new DataContext(_connectionString))
            {
                DateTime? dateOfCreation = null;
                Version lastVersion = new Version();

                // Gives a just-created database up to about 20 seconds to appear before
                // continuing.
                WaitForDatabase(ctx);

                // pobierz listę aktualizacji
                string[] updates = new string[0];
                if (!newCreatedDatabase)
                {
                    // Any error while reading Updates, such as a missing table, is swallowed and
                    // keeps what was read so far. The defaults are no applied updates, no creation
                    // date and version 0.0.
                    try
                    {
                        updates = ctx.ExecuteQuery<string>("SELECT IdUpdate FROM Updates").ToArray();
                        dateOfCreation = ctx.ExecuteQuery<DateTime?>("SELECT Min(Date) FROM Updates").FirstOrDefault();
                        if (!Version.TryParse(ctx.ExecuteQuery<string>("SELECT TOP 1 AppVersion FROM Updates ORDER BY Date DESC").FirstOrDefault(), out lastVersion))
                            lastVersion = new Version();
                    }
                    catch
                    {
                    }

                    _logger.Info(String.Format("Verify license (version: {0}, demo: {1}, dateOfCreation: {2})", appVersion, isDemo, dateOfCreation));

                    if (isDemo && dateOfCreation.HasValue)
                    {
                        // A demo database older than three months is not updated and the whole
                        // call fails with the licence's refusal, which the client shows as such.
                        if (dateOfCreation < DateTime.Today.AddMonths(-3))
                            throw new Model.LicenceException("Błąd aktualizacji baz danych! Przed odtworzeniem bazy danych wczytaj klucz licencyjny programu!",
                                String.Format("Data utworzenia bazy danych: {0:d}", dateOfCreation));
                    }
                }

                // The provider gets a temporary name only when the app is newer than the last
                // recorded version. For example, 2.1 over 2.0 gives VIEWS_2.1_ followed by a new
                // GUID; otherwise the provider gets null.
                string tempProcedure = appVersion > lastVersion ? String.Format("VIEWS_{0}_{1}", appVersion, Guid.NewGuid()) : null;

                _logger.Info(String.Format("Verify license (version: {0}, lastVersion: {1}, demo: {2}, dateOfCreation: {3})", 
                    appVersion, lastVersion, isDemo, dateOfCreation));

                foreach (var update in _updateProvider.GetUpdates(updates, tempProcedure))
                {
                    try
                    {
                        // Each script and its Updates row commit together. A failure rolls back
                        // only the current script: earlier ones stay applied, and later ones are
                        // not attempted.
                        using (var ts = new TransactionScope())
                        {
                            foreach (var sql in SplitCommands(update.Script))
                            {
                                ctx.ExecuteCommand(sql);
                            }

                            if (!update.IsFixed)
                            {
                                ctx.ExecuteCommand(
                                    "INSERT INTO Updates ([IDUpdate], [Date], [AppVersion], [Command]) VALUES ({0}, {1}, {2}, {3})",
                                    update.Name, DateTime.Now, appVersion.ToString(), update.Script);
                            }

                            _logger.Info(String.Format("Update (scriptName: {0}, isFixed: {1})", update.Name, update.IsFixed));

                            ts.Complete();
                        }
                    }
                    catch(Exception e)
                    {
                        _logger.Info(String.Format("Update (scriptName: {0}, isFixed: {1})", update.Name, update.IsFixed));

                        // The wrapped message names the failing script, and the original error
                        // becomes the inner exception.
                        var ex = new Exception(String.Format("Błąd aktualizacji baz danych ({0})", update.Name), e);
                        throw ex;
                    }
                }

                return dateOfCreation ?? DateTime.Now;
            }
        }

        private void WaitForDatabase(DataContext ctx)
        {
            int cnt = 0;
            // cnt++ < 20 allows at most 20 one-second sleeps, and the loop ends as soon as the
            // database is seen.
            while (!ctx.DatabaseExists() && cnt++ < 20)
                Thread.Sleep(1000);
        }

        private string[] SplitCommands(string command)
        {
            // Splits wherever GO starts a line, then trims each piece and drops blank ones, so
            // every command sent is non-empty.
            Regex regex = new Regex(@"^GO", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            return regex.Split(command).Select(x => x.Trim()).Where(x => !string.IsNullOrEmpty(x)).ToArray();
        }

        #region Backup

        public string CreateBackup(string backupPath)
        {
            // Names the file after the local time, as yyyyMMdd_HHmmss.bak.
            string backupFile = String.Format("{0}.bak", DateTime.Now.ToString("yyyyMMdd_HHmmss"));
            return Backup(_databaseName, backupPath, backupFile);
        }

        public string CreateArchiveBackup(string backupPath, string archiveName)
        {
            // Keeps only the part after the base archive name: MainArchive2 gives 2 and the file
            // <timestamp>.arc2, while the base archive itself gives .arc.
            string archiveSuffix = archiveName.Replace(_archiveName, "");
            var backupFile = String.Format("{0}.arc{1}", DateTime.Now.ToString("yyyyMMdd_HHmmss"), archiveSuffix);
            return Backup(archiveName, backupPath, backupFile);
        }

        private string Backup(string databaseName, string backupPath, string backupFile)
        {
            using (var ctx = new DataContext(MasterConnectionString))
            {
                // Both placeholders are sent as command parameters by ExecuteCommand.
                string archiveCmd = "BACKUP DATABASE {0} TO DISK = {1}";

                // A backup may run up to 30 minutes before the command times out.
                ctx.CommandTimeout = 30 * 60;
                ctx.ExecuteCommand(archiveCmd, databaseName, Path.Combine(backupPath, backupFile));

                return backupFile;
            }
        }
        #endregion

        #region Restore

        public void RestoreBackup(string backupFile, string[] archiveFiles)
        {
            // An empty backupFile restores only the archives.
            if (!String.IsNullOrEmpty(backupFile))
            {
                Restore(backupFile, _databaseName);
            }

            foreach (var archive in archiveFiles)
            {
                // Reverses CreateArchiveBackup: x.arc2 restores into MainArchive2, and x.arc
                // restores into MainArchive.
                var suffix = Path.GetExtension(archive).Replace(".arc", "");
                Restore(archive, _archiveName + suffix);
            }
        }

        private void Restore(string file, string name)
        {
            using (var ctx = new DataContext(MasterConnectionString))
            {
                // Does nothing, silently, when master is not found.
                if (!ctx.DatabaseExists())
                    return;

                ctx.CommandTimeout = 120;

                // pobierz informację o lokalizacji plików danych
                var fi = GetDatabaseFileInfo(ctx, name);

                // pobierz informacje pliku backupu
                var bfi = GetBackupFileInfo(ctx, file);
                // MOVE places the backup's logical data and log files at the fresh paths, and
                // REPLACE overwrites an existing database of that name.
                var cmd = "RESTORE DATABASE {0} FROM DISK = {1} WITH  FILE = 1, MOVE {2} TO {3}, MOVE {4} TO {5}, NOUNLOAD,  REPLACE";

                ctx.CommandTimeout = 30 * 60;
                ctx.ExecuteCommand(cmd, name, file, bfi.LogicalName, fi.DataFile, bfi.LogicalLogName, fi.LogFile);
            }
        }

        private DataFileInfo GetDatabaseFileInfo(DataContext ctx, string name)
        {
            // Takes the folder of master.mdf, matched case-insensitively, as the folder for new
            // files.
            var root = ctx.ExecuteQuery<string>(
                "SELECT SUBSTRING(physical_name, 1, CHARINDEX(N'master.mdf', LOWER(physical_name)) - 1) " +
                "FROM master.sys.master_files " +
                "WHERE database_id = 1 AND file_id = 1"
            ).FirstOrDefault();

            var i = 1;
            var dataFile = Path.Combine(root, name + ".mdf");
            // Appends 1, 2 and so on until no file of that name exists, for example Main.mdf, then
            // Main1.mdf, then Main2.mdf. The data and log counters run separately.
            while (File.Exists(dataFile))
                dataFile = Path.Combine(root, String.Format("{0}{1}.mdf", name, i++));

            i = 1;
            var logFile = Path.Combine(root, name + "_log.ldf");
            while (File.Exists(logFile))
                logFile = Path.Combine(root, String.Format("{0}{1}_log.ldf", name, i++));

            return new DataFileInfo
            {
                DataFile = dataFile,
                LogFile = logFile,
            };
        }

        private BackupFileInfo GetBackupFileInfo(DataContext ctx, string backupPath)
        {
            // Type D rows are data files and type L rows are log files. The first of each kind is
            // used, and a missing kind leaves its name null.
            var files = ctx.ExecuteQuery<BackupFileList>("RESTORE FILELISTONLY FROM DISK = {0}", backupPath).ToList();
            return new BackupFileInfo()
            {
                LogicalName = files.FirstOrDefault(x => x.Type == "D")?.LogicalName,
                LogicalLogName = files.FirstOrDefault(x => x.Type == "L")?.LogicalName,
            };
        }
        #endregion

        #region Drop database

        public void DropDatabase(bool main, bool archive)
        {
            using (var ctx = new DataContext(MasterConnectionString))
            {
                // For each database that exists, this clears its msdb backup history, forces
                // single-user mode while rolling back other sessions so nothing blocks the drop,
                // and then drops it.
                Func<string, string> dropAction =
                    (name) => String.Format(
                        @"IF DB_ID(N'{0}') IS NOT NULL
                    BEGIN
                        EXEC msdb.dbo.sp_delete_database_backuphistory @database_name = N'{0}'; 
                        ALTER DATABASE [{0}] SET SINGLE_USER WITH ROLLBACK IMMEDIATE;
                        ALTER DATABASE [{0}] SET SINGLE_USER;
                        DROP DATABASE [{0}];
                    END
                    ", name);

                var cmd = String.Empty;

                if (main)
                {
                    cmd += dropAction(_databaseName);
                }

                // Drops every database whose name starts with the archive base name, suffixed ones
                // included.
                if (archive)
                {
                    foreach (var arch in GetArchiveNames(ctx, _archiveName))
                    {
                        cmd += dropAction(arch);
                    }
                }

                ctx.CommandTimeout = 60*10;
                // All the drops go to the server as one batch with a 10-minute timeout.
                ctx.ExecuteCommand(cmd);
            }
        }
        #endregion

        #region rebuild indexes

        public void RebuildIndexes()
        {
            using (var ctx = new DataContext(_connectionString))
            {
                ctx.CommandTimeout = 60 * 10;
                ctx.ExecuteCommand("exec dbo.RebuildIndexes");
            }
        }

        #endregion

        #region archive data

        public void ValidateArchiveData()
        {
            using (var ctx = new DataContext(_connectionString))
            {
                // Adds a Type column, defaulting to docx, to the base archive's Documents table
                // when the archive exists and lacks the column; suffixed archives are not touched.
                ctx.ExecuteCommand(String.Format(@"IF DB_ID(N'{0}') IS NOT NULL
                    BEGIN
                        IF NOT EXISTS(SELECT 1 FROM {0}.sys.columns WHERE Name = N'Type' AND Object_ID = Object_ID(N'{0}.dbo.Documents'))
                        BEGIN
                            DECLARE @query NVARCHAR(2000) = N'ALTER TABLE {0}.dbo.Documents ADD [Type] nvarchar(10) NOT NULL CONSTRAINT DF_Documents_Type DEFAULT N''docx'''
                            EXECUTE sp_executesql  @query
                        END
                    END", _archiveName));
            }
        }

        public string ArchiveData()
        {
            using (var ctx = new DataContext(_connectionString))
            {
                // The archive name comes from the dbo.GetArchiveName procedure, given the base
                // name. Creation, tables and the data move all target that name.
                var archiveName = ctx.ExecuteQuery<string>("exec dbo.GetArchiveName {0}", _archiveName).FirstOrDefault();

                using (var dx = new DataContext(MasterConnectionString))
                {
                    // Returns null, with nothing archived, when master is not found.
                    if (!dx.DatabaseExists())
                        return null;

                    var fi = GetDatabaseFileInfo(dx, archiveName);
                    dx.CommandTimeout = 60;
                    dx.ExecuteCommand(
                        String.Format(
                            @"IF DB_ID(N'{0}') IS NULL
                    BEGIN
                        CREATE DATABASE [{0}] ON ( NAME = N'{0}', FILENAME = N'{1}') LOG ON (NAME = N'{0}_log', FILENAME = N'{2}'); 
                        ALTER DATABASE [{0}] SET AUTO_CLOSE OFF WITH NO_WAIT;
                    END", archiveName, fi.DataFile, fi.LogFile));

                    // Creates Documents and Pictures only where they are missing, so a rerun
                    // against an existing archive keeps its data.
                    dx.ExecuteCommand(String.Format(@"
                        IF OBJECT_ID('{0}.dbo.Documents', 'U') IS NULL
                            CREATE TABLE {0}.dbo.Documents (IDDocument int NOT NULL, Type nvarchar(10) NOT NULL, Title nvarchar(120) NOT NULL, Data varbinary(max) NULL, CONSTRAINT PK_Documents PRIMARY KEY CLUSTERED (IDDocument ASC) ON [PRIMARY]) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY];
                        IF OBJECT_ID('{0}.dbo.Pictures', 'U') IS NULL
                            CREATE TABLE {0}.dbo.Pictures (IDPicture int NOT NULL, Body varbinary(max) NOT NULL, CONSTRAINT PK_Pictures PRIMARY KEY CLUSTERED (IDPicture ASC) ON [PRIMARY]) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY];", archiveName));
                }

                ctx.CommandTimeout = 60*40;
                // Moving the data may take up to 40 minutes.
                ctx.ExecuteCommand("exec dbo.ArchiveData {0}", archiveName);

                return archiveName;
            }
        }

        #endregion

        private string[] GetArchiveNames(DataContext ctx, string name)
        {
            // LIKE with a trailing % matches the base name and every name that extends it.
            return ctx.ExecuteQuery<string>("SELECT name FROM sys.databases WHERE name LIKE {0}", name + "%").ToArray();
        }
    }
}
