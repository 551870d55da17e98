using System;
using System.Collections;
using System.ComponentModel.Design;

namespace Selrevan.Client.IFramework
{
    /// <summary>
    /// The platform container: typed services, named services and the platform bus.
    /// </summary>
    public interface ISelrevanContainer : IServiceContainer, IDisposable
    {
        PlatStatus State { get; set; }

        event PlatBusEventHandler PlatBusEventRised;

        void RaisePlatBusEvent(Hashtable param);

        object CallService(string serviceName, object[] args, Action<object> callback);

        void RegisterService(string serviceName, Func<object[], object> service);

        IServiceDispatch ServiceDispatch { get; }
    }

    /// <summary>
    /// Calls a named service.
    /// </summary>
    public interface IServiceDispatch
    {
        object Call(string serviceName, object[] args, Action<object> callback);
    }
}
