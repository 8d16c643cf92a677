using NHibernate;
using NHibernate.Cfg;

namespace Ellenia.Core.Services
{
    /// <summary>
    /// The one session factory of the process, built on first use from the hibernate-configuration
    /// section of the application's configuration, whose mapping entries name the assemblies that
    /// hold the embedded mappings.
    /// </summary>
    public static class DbSession
    {
        private static readonly object _lock = new object();
        private static ISessionFactory _sessionFactory;

        public static ISessionFactory GetSession()
        {
            lock (_lock)
            {
                if (_sessionFactory == null)
                    _sessionFactory = new Configuration().Configure().BuildSessionFactory();
                return _sessionFactory;
            }
        }
    }
}
