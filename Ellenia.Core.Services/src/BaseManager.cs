/*
 * Base for service managers: it gives subclasses an NHibernate session factory obtained on first
 * use, data loaders bound to that factory, a host check, and two wrappers that either log and
 * rethrow failures or swallow them. The factory comes from DbSession the first time SessionFactory
 * is read and is then kept per instance, so GetDataLoader and subclass queries share it until
 * Dispose closes it.
 */
using System;
using System.Reflection;
using log4net;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Context;

namespace Ellenia.Core.Services
{
    public class BaseManager : MarshalByRefObject
    {
        /// <summary>
        /// One logger serves all subclasses, and it is named after BaseManager rather than the
        /// derived type.
        /// </summary>
        protected static ILog Logger = LogManager.GetLogger(typeof(BaseManager));
        
        private ISessionFactory _sessionFactory = null;
        /// <summary>
        /// Only the first read asks DbSession. Later reads on this instance return the cached
        /// factory, so Dispose closes the same factory that GetDataLoader handed out.
        /// </summary>
        protected ISessionFactory SessionFactory
        {
            get
            {
                if (_sessionFactory == null)
                {
                    _sessionFactory = DbSession.GetSession();
                }

                return _sessionFactory;
            }
        }

        /// <summary>
        /// Reads the value from a fresh NHibernate Configuration, not from the factory held by this
        /// instance.
        /// </summary>
        protected string GetConnectionString()
        {
            return new Configuration().Properties["connection.connection_string"];
        }

        public Ellenia.Core.Services.Model.IDataViewLoader GetDataLoader(Type type)
        {
            return new DataViewLoader(type, this.SessionFactory);
        }

        protected bool IsServiceMode
        {
            get
            {
                // True only when the process was started from an assembly named exactly
                // Core.Services.Host.
                return Assembly.GetEntryAssembly().GetName().Name == "Core.Services.Host";
            }
        }

        protected void Dispose()
        {
            // Closes only a factory this instance actually obtained; a manager that never read
            // SessionFactory does nothing here.
            if (_sessionFactory!=null)
                _sessionFactory.Close();
        }
        
        protected void HandleException(Action action, string exceptionMessage)
        {
            // Adapts the Action to the generic overload by returning null, so both overloads share
            // one catch filter.
            HandleException<object>(() => { action(); return null; }, exceptionMessage);
        }

        protected T HandleException<T>(Func<T> action, string exceptionMessage)
        {
            try
            {
                return action();
            }
            catch (Exception ex) when (!(ex is Ellenia.Core.Services.Model.LicenceException))
            {
                Logger.Error(exceptionMessage, ex);
                // Logs the failure, then rethrows it wrapped with the same message, keeping the
                // original as the inner exception. A licence's refusal goes on as it is.
                throw new Exception(exceptionMessage, ex);
            }
        }

        /// <summary>
        /// Runs the action and turns any exception into default(T), for example null for a
        /// reference type or 0 for int, without logging it.
        /// </summary>
        protected T TryRun<T>(Func<T> action)
        {
            try
            {
                return action();
            }
            catch (Exception ex)
            {
                return default(T);
            }
        }
    }
}
