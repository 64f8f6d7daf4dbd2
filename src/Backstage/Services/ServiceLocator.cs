/*
 * Holds one process-wide registry that maps a type to a single object, so that the ribbon, utility
 * classes and other callers can fetch shared managers by type once they have been registered.
 */
using System;
using System.Collections.Generic;

namespace Box.Backstage.Services
{
    /// <summary>
    /// Service Locator Pattern
    /// Used to get instances of services for different runtime contexts
    /// </summary>
    public class ServiceLocator
    {
        static private ServiceLocator instance;
        private static readonly object LockObject = new object();

        static public ServiceLocator Instance
        {
            get
            {
                // The lock makes creation lazy and single, so concurrent first reads all receive
                // the same instance.
                lock(LockObject)
                {
                    if(ServiceLocator.instance == null)
                    {
                        ServiceLocator.instance = new ServiceLocator();
                    }
                    return ServiceLocator.instance;
                }
            }
        }

        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void RegisterInstance<T>(T instance)
        {
            // The key is the exact T given here, so GetService must ask for that same type;
            // registering the same type twice throws from Dictionary.Add.
            services.Add(typeof(T), instance);
        }

        public T GetService<T>()
        {
            object value;
            // A type that was never registered leaves value null, so a reference type T comes back
            // as null.
            services.TryGetValue(typeof(T), out value);
            return (T)value;
        }
    }
}
