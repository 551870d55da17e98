/*
 * Handler signatures for the framework's events: the platform bus, navigation, the status bar,
 * received data or messages, and connection changes.
 */
using System.Collections;
using Selrevan.Client.InfrastructureEntity.Protocol;

namespace Selrevan.Client.IFramework
{
    /// <summary>
    /// The plug-in manager passes this Hashtable unchanged to each loaded plug-in's
    /// OnPlatBusEventProcess.
    /// </summary>
    public delegate void PlatBusEventHandler(Hashtable param);

    public delegate void NavigationEventHandle(object sender, NavigateEventArgs e);

    public delegate void HideStatusBarEventHandler();

    public delegate void ShowStatusBarEventHandler();

    public delegate void CommunicationReceivedEventHandler(string responseData);

    public delegate void CommunicationReceivedObjectEventHandler(ProtocolBase protocolBase);

    public delegate void CommunicationReceivedInterceptorHandler(ProtocolBase protocolBase, string responseMessage);

    public delegate void CommunicationReceivedMSGEventHandler(ISelrevanMessageProcessor processor);

    public delegate void ConnectionSucceedHandler(INetworkService network);

    public delegate void ConnectionDisabledHandler(INetworkService network);
}
