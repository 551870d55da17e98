/*
 * Holds services in two lock-guarded tables: one keyed by type, whose values are either instances
 * or ServiceCreatorCallback delegates, and one keyed by name, holding delegates that take an
 * argument array. GetService resolves a type and turns a stored callback into a cached instance on
 * first use. CallService finds a named delegate, runs it outside the lock, passes the result to an
 * optional callback and returns it; IServiceDispatch.Call forwards there. RaisePlatBusEvent hands
 * a Hashtable to every bus subscriber, and Dispose disposes the IDisposable entries before
 * emptying both tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using Selrevan.Client.Common.Log;
using Selrevan.Client.IFramework;

namespace Selrevan.Client.Framework
{
    /// <summary>
    /// The platform container: services by type, named services (CallService / ServiceDispatch)
    /// and the platform bus.
    /// </summary>
    public class SelrevanContainer : ISelrevanContainer, IServiceDispatch
    {
        /// <summary>
        /// A value here is either a ready instance or a ServiceCreatorCallback that GetService
        /// replaces with its result.
        /// </summary>
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();
        /// <summary>
        /// Keys use the default ordinal, case-sensitive string comparer, so "Foo" and "foo" are two
        /// services.
        /// </summary>
        private readonly Dictionary<string, Func<object[], object>> namedServices = new Dictionary<string, Func<object[], object>>();

        public PlatStatus State { get; set; }

        public event PlatBusEventHandler PlatBusEventRised;

        public IServiceDispatch ServiceDispatch
        {
            get { return this; }
        }

        /// <summary>Raises PlatBusEventRised with the parameters (the platform bus).</summary>
        public void RaisePlatBusEvent(Hashtable param)
        {
            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call cannot leave a null to invoke.
            PlatBusEventHandler handler = PlatBusEventRised;
            if (handler != null)
            {
                handler(param);
            }
        }

        /// <summary>Registers (or replaces) the named service.</summary>
        public void RegisterService(string serviceName, Func<object[], object> service)
        {
            lock (namedServices)
            {
                namedServices[serviceName] = service;
            }
        }

        /// <summary>Calls the named service; the callback, when given, gets the result. An unknown name gives null.</summary>
        public object CallService(string serviceName, object[] args, Action<object> callback)
        {
            Func<object[], object> service;
            lock (namedServices)
            {
                // TryGetValue leaves service null when the name is absent, which the next check
                // turns into a logged error and a null result.
                namedServices.TryGetValue(serviceName, out service);
            }
            if (service == null)
            {
                WinLog.WriteError("Unknown service: " + serviceName);
                return null;
            }
            // The service runs outside the lock, so a slow service does not hold up other threads
            // registering or looking up services.
            object result = service(args);
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        object IServiceDispatch.Call(string serviceName, object[] args, Action<object> callback)
        {
            return CallService(serviceName, args, callback);
        }

        public void AddService(Type serviceType, object serviceInstance)
        {
            lock (services)
            {
                services[serviceType] = serviceInstance;
            }
        }

        public void AddService(Type serviceType, object serviceInstance, bool promote)
        {
            AddService(serviceType, serviceInstance);
        }

        public void AddService(Type serviceType, ServiceCreatorCallback callback)
        {
            // The cast to object selects the instance overload, which stores the callback itself;
            // without it this call would resolve back to this overload.
            AddService(serviceType, (object)callback);
        }

        public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
        {
            AddService(serviceType, (object)callback);
        }

        public void RemoveService(Type serviceType)
        {
            lock (services)
            {
                services.Remove(serviceType);
            }
        }

        public void RemoveService(Type serviceType, bool promote)
        {
            RemoveService(serviceType);
        }

        /// <summary>The service of that type, or null; a ServiceCreatorCallback is called once and its result kept.</summary>
        public object GetService(Type serviceType)
        {
            object service;
            lock (services)
            {
                services.TryGetValue(serviceType, out service);
            }
            // A stored ServiceCreatorCallback is run with this container; a non-null result
            // replaces it in the table, so later lookups return that instance. A null result
            // leaves the callback stored, so the next lookup calls it again.
            ServiceCreatorCallback callback = service as ServiceCreatorCallback;
            if (callback != null)
            {
                service = callback(this, serviceType);
                if (service != null)
                {
                    AddService(serviceType, service);
                }
            }
            return service;
        }

        /// <summary>Disposes the services that are IDisposable, then forgets every service.</summary>
        public void Dispose()
        {
            List<object> held;
            lock (services)
            {
                // The values are copied under the lock so that each Dispose call runs outside it.
                // A callback that was never resolved is a delegate, not IDisposable, so it is
                // skipped.
                held = new List<object>(services.Values);
            }
            foreach (object service in held)
            {
                IDisposable disposable = service as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            lock (services)
            {
                services.Clear();
            }
            lock (namedServices)
            {
                namedServices.Clear();
            }
        }
    }
}
