/*
 * Wraps one connection to the center server: Connect opens it, Close ends it, and IsOpen reports
 * whether it is up. Requests go out either through BeginSend, whose processor receives the reply,
 * or through Send, which waits with a timeout in milliseconds. Events report a made or lost
 * connection and incoming messages.
 */
namespace Selrevan.Client.IFramework
{
    /// <summary>
    /// The connection to the center server.
    /// </summary>
    public interface INetworkService
    {
        bool IsOpen { get; }

        /// <summary>
        /// "ip:port" of the center server.
        /// </summary>
        string ConnectionString { get; }

        bool Connect(string ip, int port);

        void Close();

        void BeginSend(ISelrevanMessageProcessor processor);

        /// <summary>
        /// Blocks for the reply; because response is passed by ref, the implementation may replace
        /// the caller's object rather than only fill it.
        /// </summary>
        ClientSyncMessageStatCode Send<TReq, TResp>(TReq request, ref TResp response, int timeoutMs);

        event ConnectionSucceedHandler ConnectionSucceedEvent;

        event ConnectionDisabledHandler ConnectionDisabledEvent;

        event CommunicationReceivedEventHandler CommunicationReceivedEvent;

        event CommunicationReceivedObjectEventHandler CommunicationReceivedObjectEvent;

        event CommunicationReceivedInterceptorHandler CommunicationReceivedInterceptorEvent;
    }
}
