using System;
using System.Collections.Generic;

namespace Utilities
{
    /// <summary>
    /// The program's services: the host registers each one, its modules resolve them.
    /// </summary>
    public static class DependencyManager
    {
        private static readonly Dictionary<Type, object> Services = new Dictionary<Type, object>();

        public static void Register<T>(T service)
        {
            lock (Services)
            {
                Services[typeof(T)] = service;
            }
        }

        public static T Resolve<T>()
        {
            lock (Services)
            {
                return (T)Services[typeof(T)];
            }
        }
    }
}
