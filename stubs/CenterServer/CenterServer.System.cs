// Stand-in for the center server, which is not part of this project: getsysversion_req, answered from the
// data's system versions.
using System.Linq;
using Newtonsoft.Json.Linq;
using Selrevan.Client.InfrastructureEntity.Protocol;
using Selrevan.Client.InfrastructureEntity.Protocol.System;

namespace Selrevan.Client.Stubs
{
    public partial class CenterServer
    {
        private void AddSystemHandlers()
        {
            handlers.Add("getsysversion_req", GetSysVersion);
        }

        /// <summary>
        /// All versions; only the current one when cond.iscurrentver is 1.
        /// </summary>
        private ProtocolBase GetSysVersion(ClientConnection connection, JObject request)
        {
            bool currentOnly = request.ToObject<GetSysVersionReqInfo>().body.cond.iscurrentver == 1;
            GetSysVersionRespInfo reply = new GetSysVersionRespInfo();
            reply.body.vers = Rows("sysversions")
                .Select(row => row.ToObject<GetSysVersionRespInfo.GetSysVersion>())
                .Where(version => !currentOnly || version.iscurrentver == 1)
                .ToList();
            return reply;
        }
    }
}
