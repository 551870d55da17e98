namespace Selrevan.Client.InfrastructureEntity.Protocol.MapIconGroup
{
    /// <summary>
    /// Request for data stored on the server per user, data code and module (getmapicongroup_req).
    /// </summary>
    public class GetMapIconGroupReqInfo : ProtocolBase
    {
        public GetMapIconGroupReqInfo()
        {
            head.fc = "getmapicongroup_req";
            head.type = Protocol_Type.plat2svr;
            body = new GetMapIconGroupReqBody();
            body.cond = new GetMapIconGroupReqCond();
        }

        public GetMapIconGroupReqBody body { get; set; }

        public class GetMapIconGroupReqBody
        {
            public GetMapIconGroupReqCond cond { get; set; }
        }

        public class GetMapIconGroupReqCond
        {
            public string uid { get; set; }

            public string datacode { get; set; }

            public string modulename { get; set; }
        }
    }

    /// <summary>
    /// Reply with the stored data (getmapicongroup_resp).
    /// </summary>
    public class GetMapIconGroupRespInfo : ProtocolBase
    {
        public GetMapIconGroupRespInfo()
        {
            body = new GetMapIconGroupRespBody();
        }

        public GetMapIconGroupRespBody body { get; set; }

        public class GetMapIconGroupRespBody
        {
            public string data { get; set; }
        }
    }

    /// <summary>
    /// Stores data on the server per user, data code and module (addmapicongroup_req).
    /// </summary>
    public class AddMapIconGroupReqInfo : ProtocolBase
    {
        public AddMapIconGroupReqInfo()
        {
            head.fc = "addmapicongroup_req";
            head.type = Protocol_Type.plat2svr;
            body = new AddMapIconGroupReqBody();
        }

        public AddMapIconGroupReqBody body { get; set; }

        public class AddMapIconGroupReqBody
        {
            public string uid { get; set; }

            public string datacode { get; set; }

            public string modulename { get; set; }

            public string data { get; set; }
        }
    }

    /// <summary>
    /// Reply to addmapicongroup_req (head only).
    /// </summary>
    public class AddMapIconGroupRespInfo : ProtocolBase
    {
    }
}
