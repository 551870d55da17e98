// Stand-in for the center server, which is not part of this project: getmapicongroup_req and
// addmapicongroup_req, the data a client saves per user, data code and module (kept in memory).
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Selrevan.Client.InfrastructureEntity.Protocol;
using Selrevan.Client.InfrastructureEntity.Protocol.MapIconGroup;

namespace Selrevan.Client.Stubs
{
    public partial class CenterServer
    {
        /// <summary>
        /// Saved data by "uid / datacode / modulename".
        /// </summary>
        private readonly Dictionary<string, string> mapIconGroups = new Dictionary<string, string>();

        private void AddMapIconGroupHandlers()
        {
            handlers.Add("getmapicongroup_req", GetMapIconGroup);
            handlers.Add("addmapicongroup_req", AddMapIconGroup);
        }

        /// <summary>
        /// The data saved for that user, data code and module; "" when none.
        /// </summary>
        private ProtocolBase GetMapIconGroup(ClientConnection connection, JObject request)
        {
            GetMapIconGroupReqInfo.GetMapIconGroupReqCond cond = request.ToObject<GetMapIconGroupReqInfo>().body.cond;
            GetMapIconGroupRespInfo reply = new GetMapIconGroupRespInfo();
            string saved;
            lock (sync)
            {
                reply.body.data = mapIconGroups.TryGetValue(MapIconGroupKey(cond.uid, cond.datacode, cond.modulename), out saved) ? saved : "";
            }
            return reply;
        }

        /// <summary>
        /// Saves the data, replacing what that user saved before under the same data code and module.
        /// </summary>
        private ProtocolBase AddMapIconGroup(ClientConnection connection, JObject request)
        {
            AddMapIconGroupReqInfo.AddMapIconGroupReqBody body = request.ToObject<AddMapIconGroupReqInfo>().body;
            lock (sync)
            {
                mapIconGroups[MapIconGroupKey(body.uid, body.datacode, body.modulename)] = body.data;
            }
            return new AddMapIconGroupRespInfo();
        }

        private static string MapIconGroupKey(string uid, string datacode, string modulename)
        {
            return string.Format("{0} / {1} / {2}", uid, datacode, modulename);
        }
    }
}
