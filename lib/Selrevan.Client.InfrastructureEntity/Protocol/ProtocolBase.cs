namespace Selrevan.Client.InfrastructureEntity.Protocol
{
    /// <summary>
    /// Every message on the wire: a head and, in each subclass, a body.
    /// </summary>
    public class ProtocolBase
    {
        public ProtocolBase()
        {
            head = new ProtocolHead();
        }

        public ProtocolHead head { get; set; }

        /// <summary>
        /// Kind of message.
        /// </summary>
        public enum Protocol_Type
        {
            Null = 0,
            plat2svr = 1,
            Response = 2,
            Notify = 3,
            Report = 4,
            StatNotify = 5
        }
    }

    /// <summary>
    /// Head of every message.
    /// </summary>
    public class ProtocolHead
    {
        public string fc { get; set; }

        public ProtocolBase.Protocol_Type type { get; set; }

        public string seq { get; set; }

        public int stat { get; set; }

        public int retcode { get; set; }

        public string desc { get; set; }

        public string time { get; set; }
    }
}
