// Part of the SQL Server stand-in: NHibernate's connection provider for the Npgsql driver, taking
// the connection string in the SQL Server form that settings.config, Ellenia.Core.Diagnostic and DatabaseManager use.
using System.Data.Linq;
using NHibernate.Connection;

namespace DataLinq
{
    public class SqlServerFormConnectionProvider : DriverConnectionProvider
    {
        protected override string ConnectionString
        {
            get { return DataContext.ToNpgsql(base.ConnectionString).ConnectionString; }
        }
    }
}
