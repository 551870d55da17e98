using System.Collections.Generic;

namespace Selrevan.Client.InfrastructureEntity.Protocol.System
{
    /// <summary>
    /// Request for the system versions (getsysversion_req).
    /// </summary>
    public class GetSysVersionReqInfo : ProtocolBase
    {
        public GetSysVersionReqInfo()
        {
            head.fc = "getsysversion_req";
            head.type = Protocol_Type.plat2svr;
            body = new GetSysVersionReqBody();
            body.cond = new GetSysVersionReqCond();
        }

        public GetSysVersionReqBody body { get; set; }

        public class GetSysVersionReqBody
        {
            public GetSysVersionReqCond cond { get; set; }
        }

        public class GetSysVersionReqCond
        {
            /// <summary>
            /// 1: only the current version.
            /// </summary>
            public int iscurrentver { get; set; }
        }
    }

    /// <summary>
    /// System versions reply (getsysversion_resp).
    /// </summary>
    public class GetSysVersionRespInfo : ProtocolBase
    {
        public GetSysVersionRespInfo()
        {
            body = new GetSysVersionRespBody();
        }

        public GetSysVersionRespBody body { get; set; }

        /// <summary>
        /// Function code of this reply.
        /// </summary>
        public static string GetIFC()
        {
            return "getsysversion_resp";
        }

        public class GetSysVersionRespBody
        {
            public GetSysVersionRespBody()
            {
                vers = new List<GetSysVersion>();
            }

            public List<GetSysVersion> vers { get; set; }
        }

        /// <summary>
        /// One version entry; the properties are the columns of the version grid.
        /// </summary>
        public class GetSysVersion
        {
            public string name { get; set; }

            public string ver { get; set; }

            public int iscurrentver { get; set; }

            public string updatetime { get; set; }

            public string descr { get; set; }
        }
    }
}
