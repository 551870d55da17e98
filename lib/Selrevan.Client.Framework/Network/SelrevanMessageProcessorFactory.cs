using Selrevan.Client.IFramework;
using Selrevan.Client.InfrastructureEntity.Protocol;

namespace Selrevan.Client.Framework
{
    /// <summary>
    /// Creates the processors that carry one request and its reply through TcpNetwork.BeginSend.
    /// </summary>
    public class SelrevanMessageProcessorFactory : ISelrevanMessageProcessorFactory
    {
        public ISelrevanMessageProcessor CreateInstance()
        {
            return new SelrevanMessageProcessor();
        }
    }

    /// <summary>
    /// One request, the reply's JSON text (set by TcpNetwork) and the callback to run on it.
    /// </summary>
    public class SelrevanMessageProcessor : ISelrevanMessageProcessor
    {
        public ProtocolBase Request { get; set; }

        public string Response { get; set; }

        public CommunicationReceivedMSGEventHandler ResponseProcessorMessageEvent { get; set; }
    }
}
