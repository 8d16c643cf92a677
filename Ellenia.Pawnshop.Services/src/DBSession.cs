/*
 * Builds one NHibernate session factory per assembly from the mappings that assembly carries and
 * caches it in a static table, so later calls for the same assembly reuse it.
 */
using System.Collections;
using System.Reflection;
using NHibernate;

namespace Ellenia.Pawnshop.Services
{
    public class DbSession
    {
        private static Hashtable table = new Hashtable();

        public static ISessionFactory GetSession(Assembly asm)
        {
            if (table.ContainsKey(asm))
            {
                return table[asm] as ISessionFactory;
            }

            NHibernate.Cfg.Configuration cfg = new NHibernate.Cfg.Configuration();
            cfg.AddAssembly(asm);
            ISessionFactory sessionFactory = cfg.BuildSessionFactory();
            table.Add(asm, sessionFactory);
            return sessionFactory;
        }
    }
}
