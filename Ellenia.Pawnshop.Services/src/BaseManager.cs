/*
 * Base for remotable service managers: each instance takes the session factory cached for its
 * concrete type's assembly and hands it to the data loaders it creates.
 */
using System;
using NHibernate;
using log4net;

namespace Ellenia.Pawnshop.Services
{
    public class BaseManager : MarshalByRefObject
    {
        protected static ILog Logger = LogManager.GetLogger(typeof(BaseManager));

        protected ISessionFactory _sessionFactory;

        public BaseManager()
        {
            _sessionFactory = DbSession.GetSession(this.GetType().Assembly);
        }

        public Model.IDataViewLoader GetDataLoader( Type type )
        {
            return new DataViewLoader(type, _sessionFactory);
        }

        protected void Dispose()
        {
            _sessionFactory.Close();
        }
    }
}
