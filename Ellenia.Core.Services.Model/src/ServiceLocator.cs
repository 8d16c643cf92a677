/*
 * Resolves services from a static Autofac container that Start sets and Stop clears. Before Start,
 * GetService throws, and any resolve failure is rethrown with the type name.
 */
using System;
using Autofac;

namespace Ellenia.Core.Services.Model
{
  public static class ServiceLocator
  {
    private static IContainer _container;

    public static T GetService<T>()
    {
      if (_container == null)
        throw new Exception("Container is not initialized");
      try
      {
        return _container.Resolve<T>();
      }
      catch (Exception e)
      {
        throw new Exception("Cannot resolve type [" + typeof(T) + "]", e);
      }
    }

    public static void Start(IContainer container)
    {
      _container = container;
    }

    public static void Stop()
    {
      _container = null;
    }
  }
}
