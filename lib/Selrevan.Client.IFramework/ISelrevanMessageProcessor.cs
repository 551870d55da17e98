using Selrevan.Client.InfrastructureEntity.Protocol;

namespace Selrevan.Client.IFramework
{
    /// <summary>
    /// One request sent with INetworkService.BeginSend and the reply to it.
    /// </summary>
    public interface ISelrevanMessageProcessor
    {
        ProtocolBase Request { get; set; }

        /// <summary>
        /// The reply's JSON text.
        /// </summary>
        string Response { get; set; }

        /// <summary>
        /// Called with this processor when the reply has arrived. A property, not an event:
        /// callers both assign it and add to it.
        /// </summary>
        CommunicationReceivedMSGEventHandler ResponseProcessorMessageEvent { get; set; }
    }

    /// <summary>
    /// Creates message processors.
    /// </summary>
    public interface ISelrevanMessageProcessorFactory
    {
        ISelrevanMessageProcessor CreateInstance();
    }
}
