// Stand-in for LINQ to SQL's DataContext (System.Data.Linq) on SQL Server, which these machines
// don't have: it hands each statement that DatabaseManager sends on to PostgreSQL through Npgsql.
// The connection string stays in SQL Server's form (Server, Initial Catalog, User ID, Password);
// "master" means PostgreSQL's maintenance database. Bracketed names, TOP and the {n} parameters
// are turned into PostgreSQL's forms; CREATE/DROP DATABASE, the catalog queries, "exec" of the
// schema's procedures, and BACKUP/RESTORE (through pg_dump and pg_restore) get their PostgreSQL
// counterparts. A database it creates runs its queries without JIT compilation.
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Npgsql;

namespace System.Data.Linq
{
    public class DataContext : IDisposable
    {
        private readonly NpgsqlConnectionStringBuilder _builder;

        public DataContext(string connectionString)
        {
            _builder = ToNpgsql(connectionString);
        }

        /// <summary>
        /// The PostgreSQL form of a connection string in SQL Server's form.
        /// </summary>
        public static NpgsqlConnectionStringBuilder ToNpgsql(string connectionString)
        {
            var sql = new SqlConnectionStringBuilder(connectionString);
            var server = sql.DataSource.Split(',');
            var builder = new NpgsqlConnectionStringBuilder
            {
                Host = server[0],
                Database = string.Equals(sql.InitialCatalog, "master", StringComparison.OrdinalIgnoreCase) ? "postgres" : sql.InitialCatalog,
                Username = sql.UserID,
                Password = sql.Password,
                Enlist = true,
                Pooling = false
            };
            if (server.Length > 1)
                builder.Port = int.Parse(server[1]);
            return builder;
        }

        public int CommandTimeout { get; set; } = 30;

        public bool DatabaseExists()
        {
            try
            {
                using (var connection = Open(_builder.Database))
                    return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public IEnumerable<T> ExecuteQuery<T>(string query, params object[] parameters)
        {
            // Every row is read into a list before this returns, so the connection is already
            // closed and the result can be enumerated again; a LINQ to SQL ExecuteQuery result can
            // be enumerated only once.
            var result = new List<T>();
            if (Special(query, parameters, result))
                return result;
            using (var connection = Open(_builder.Database))
            using (var command = Command(connection, Translate(query, parameters, true), parameters))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                    result.Add(Read<T>(reader));
            }
            return result;
        }

        public int ExecuteCommand(string command, params object[] parameters)
        {
            var result = new List<object>();
            if (Special(command, parameters, result))
                return result.Count;
            using (var connection = Open(_builder.Database))
            using (var cmd = Command(connection, Translate(command, parameters, false), parameters))
                return cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Empty in this stub, as no connection is kept: each call opens and closes its own, while
        /// LINQ to SQL's Dispose releases the context's connection.
        /// </summary>
        public void Dispose()
        {
        }

        private NpgsqlConnection Open(string database)
        {
            var builder = new NpgsqlConnectionStringBuilder(_builder.ConnectionString) { Database = database };
            var connection = new NpgsqlConnection(builder.ConnectionString);
            connection.Open();
            return connection;
        }

        private NpgsqlCommand Command(NpgsqlConnection connection, string text, object[] parameters)
        {
            var command = new NpgsqlCommand(text, connection) { CommandTimeout = CommandTimeout };
            for (int i = 0; i < parameters.Length; i++)
                command.Parameters.AddWithValue("p" + i, parameters[i] ?? DBNull.Value);
            return command;
        }

        private static string Translate(string sql, object[] parameters, bool query)
        {
            for (int i = 0; i < parameters.Length; i++)
                sql = sql.Replace("{" + i + "}", "@p" + i);
            sql = Regex.Replace(sql, @"\[(\w+)\]", "$1");
            var top = Regex.Match(sql, @"^\s*SELECT\s+TOP\s+(\d+)\s", RegexOptions.IgnoreCase);
            if (top.Success)
                sql = "SELECT " + sql.Substring(top.Length) + " LIMIT " + top.Groups[1].Value;
            sql = Regex.Replace(sql, @"\bSERVERPROPERTY\('EngineEdition'\)", "0", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"^SELECT size \* 8 / 1024 FROM sys\.master_files WHERE type = 0 AND database_id = DB_ID\((@p\d+)\)$",
                "SELECT (pg_database_size($1) / 1048576)::int", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"^SELECT name FROM sys\.databases WHERE name LIKE (@p\d+)$",
                "SELECT datname FROM pg_database WHERE datname LIKE $1", RegexOptions.IgnoreCase);
            var exec = Regex.Match(sql, @"^\s*exec\s+dbo\.(\w+)\s*(.*)$", RegexOptions.IgnoreCase);
            if (exec.Success)
                sql = (query ? "SELECT " : "CALL ") + exec.Groups[1].Value + "(" + exec.Groups[2].Value + ")";
            return sql;
        }

        /// <summary>
        /// The statements that PostgreSQL does in other ways than one SQL text: database files,
        /// creation, removal, backup and restore, and the archive database's tables.
        /// </summary>
        private bool Special<T>(string sql, object[] parameters, List<T> result)
        {
            if (sql.Contains("master.sys.master_files"))
            {
                // Any statement naming master.sys.master_files gives one row, the temp folder,
                // whatever it selects, where SQL Server lists the database files.
                result.Add((T)(object)System.IO.Path.GetTempPath());
                return true;
            }
            var create = Regex.Match(sql, @"CREATE DATABASE \[(\w+)\]");
            if (create.Success)
            {
                // An existing database is left as it is, where SQL Server's CREATE DATABASE fails.
                if (!Exists(create.Groups[1].Value))
                    Create(create.Groups[1].Value);
                return true;
            }
            var drops = Regex.Matches(sql, @"DROP DATABASE \[(\w+)\]");
            if (drops.Count > 0)
            {
                foreach (Match drop in drops)
                    Drop(drop.Groups[1].Value);
                return true;
            }
            if (sql.StartsWith("BACKUP DATABASE"))
            {
                // The statement text is not read: the first parameter must be the database name
                // and the second the file, which gets a pg_dump archive that SQL Server cannot
                // restore.
                Tool("pg_dump", "-Fc -f \"" + parameters[1] + "\" " + Arguments((string)parameters[0]));
                return true;
            }
            if (sql.StartsWith("RESTORE FILELISTONLY"))
            {
                // A dump has one file; its logical name is the database it was taken from.
                var name = Regex.Match(Tool("pg_restore", "-l \"" + parameters[0] + "\""), @"dbname: (\S+)").Groups[1].Value;
                // One row with LogicalName and Type only, where SQL Server also lists the log file
                // and more columns.
                result.Add(Read<T>(new Dictionary<string, object> { { "LogicalName", name }, { "Type", "D" } }));
                return true;
            }
            if (sql.StartsWith("RESTORE DATABASE"))
            {
                var name = (string)parameters[0];
                // The database is dropped and recreated, whatever options the statement holds.
                Drop(name);
                Create(name);
                Tool("pg_restore", "--no-owner " + Arguments(name) + " \"" + parameters[1] + "\"");
                return true;
            }
            var archive = Regex.Match(sql, @"IF DB_ID\(N'(\w+)'\) IS NOT NULL\s+BEGIN\s+IF NOT EXISTS\(SELECT 1 FROM \w+\.sys\.columns");
            if (archive.Success)
            {
                if (Exists(archive.Groups[1].Value))
                    Execute(archive.Groups[1].Value, "ALTER TABLE IF EXISTS Documents ADD COLUMN IF NOT EXISTS Type varchar(10) NOT NULL DEFAULT 'docx'");
                return true;
            }
            var tables = Regex.Match(sql, @"IF OBJECT_ID\('(\w+)\.dbo\.Documents', 'U'\) IS NULL");
            if (tables.Success)
            {
                Execute(tables.Groups[1].Value, "CREATE TABLE IF NOT EXISTS Documents (IDDocument int NOT NULL PRIMARY KEY, Type varchar(10) NOT NULL, Title varchar(120) NOT NULL, Data bytea NULL);" +
                    "CREATE TABLE IF NOT EXISTS Pictures (IDPicture int NOT NULL PRIMARY KEY, Body bytea NOT NULL)");
                return true;
            }
            return false;
        }

        private bool Exists(string database)
        {
            using (var connection = Open("postgres"))
            using (var command = new NpgsqlCommand("SELECT 1 FROM pg_database WHERE datname = @p0", connection))
            {
                command.Parameters.AddWithValue("p0", database);
                return command.ExecuteScalar() != null;
            }
        }

        private void Drop(string database)
        {
            // Other sessions on the database are ended and a missing database is no error, where
            // SQL Server's DROP DATABASE fails in both cases.
            Maintenance("SELECT pg_terminate_backend(pid) FROM pg_stat_activity WHERE datname = @p0 AND pid <> pg_backend_pid()", database);
            Maintenance("DROP DATABASE IF EXISTS \"" + database + "\"");
        }

        /// <summary>
        /// A new database, without PostgreSQL's JIT compilation, which SQL Server does not have:
        /// the history of a contract joins some thirty tables, and compiling that query took
        /// seconds each time where running it takes milliseconds.
        /// </summary>
        private void Create(string database)
        {
            Maintenance("CREATE DATABASE \"" + database + "\"");
            Maintenance("ALTER DATABASE \"" + database + "\" SET jit = off");
        }

        private void Maintenance(string sql, params object[] parameters)
        {
            using (var connection = Open("postgres"))
            using (var command = Command(connection, sql, parameters))
                command.ExecuteNonQuery();
        }

        private void Execute(string database, string sql)
        {
            using (var connection = Open(database))
            using (var command = Command(connection, sql, new object[0]))
                command.ExecuteNonQuery();
        }

        private string Arguments(string database)
        {
            return string.Format("-h {0} -p {1} -U {2} -d \"{3}\"", _builder.Host, _builder.Port, _builder.Username, database);
        }

        private string Tool(string program, string arguments)
        {
            var info = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
            info.EnvironmentVariables["PGPASSWORD"] = _builder.Password;
            using (var process = Process.Start(info))
            {
                var output = process.StandardOutput.ReadToEnd();
                var error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new Exception(program + ": " + error);
                return output;
            }
        }

        private static T Read<T>(IDataRecord record)
        {
            var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < record.FieldCount; i++)
                values[record.GetName(i)] = record.IsDBNull(i) ? null : record.GetValue(i);
            if (record.FieldCount == 1 && (typeof(T).IsValueType || typeof(T) == typeof(string)))
                return Convert<T>(values.Values.First());
            return Read<T>(values);
        }

        private static T Read<T>(Dictionary<string, object> values)
        {
            var item = Activator.CreateInstance(typeof(T), true);
            // Only public instance properties are filled, matched by column name ignoring case and
            // set with no conversion; LINQ to SQL also fills fields.
            foreach (var property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var key = values.Keys.FirstOrDefault(k => string.Equals(k, property.Name, StringComparison.OrdinalIgnoreCase));
                if (key != null)
                    property.SetValue(item, values[key]);
            }
            return (T)item;
        }

        private static T Convert<T>(object value)
        {
            if (value == null)
                return default(T);
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)System.Convert.ChangeType(value, type);
        }
    }
}
