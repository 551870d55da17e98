// Stand-in for the center server, which is not part of this project: the loads of the client's global
// data caches, answered from the data file.
using System.Linq;
using Newtonsoft.Json.Linq;
using Selrevan.Client.InfrastructureEntity.Entity;
using Selrevan.Client.InfrastructureEntity.Protocol;
using Selrevan.Client.Plugins.UserManage.Entity;

namespace Selrevan.Client.Stubs
{
    public partial class CenterServer
    {
        private void AddCachesHandlers()
        {
            handlers.Add("getfuncresource_req", GetFuncResource);
            handlers.Add("getdictionary_req", GetDictionary);
            handlers.Add("getgroup_req", GetGroup);
            handlers.Add("getmachinelist_req", GetMachineList);
            handlers.Add("getcachedata_req", GetCacheData);
        }

        /// <summary>
        /// The function rights of the user that cond.uid names.
        /// </summary>
        private ProtocolBase GetFuncResource(ClientConnection connection, JObject request)
        {
            string uid = request.ToObject<GetFuncResourceReqInfo>().body.cond.uid;
            GetFuncResourceRespInfo reply = new GetFuncResourceRespInfo();
            reply.body = Rows("funcrights")
                .Where(right => (string)right["uid"] == uid)
                .Select(right => right.ToObject<GetFuncResourceRespInfo.GetFuncResourceRespBody>())
                .ToList();
            return reply;
        }

        private ProtocolBase GetDictionary(ClientConnection connection, JObject request)
        {
            GetDictionaryRespInfo reply = new GetDictionaryRespInfo();
            reply.body = Rows("dictionary").Select(item => item.ToObject<GetDictionaryRespInfo.GetDictionaryRespBody>()).ToList();
            return reply;
        }

        private ProtocolBase GetGroup(ClientConnection connection, JObject request)
        {
            GetGroupRespInfo reply = new GetGroupRespInfo();
            reply.body = Rows("groups").Select(group => group.ToObject<GroupEntity>()).ToList();
            return reply;
        }

        private ProtocolBase GetMachineList(ClientConnection connection, JObject request)
        {
            GetMachineListRespInfo reply = new GetMachineListRespInfo();
            reply.body.machines = Rows("machines").Select(machine => machine.ToObject<MachineEntity>()).ToList();
            return reply;
        }

        /// <summary>
        /// A cache that only plug-ins read: the data file's caches section under cond.datatype (with
        /// "_version" appended when cond.version is not 0), or an empty list when it has none.
        /// </summary>
        private ProtocolBase GetCacheData(ClientConnection connection, JObject request)
        {
            GetCacheDataReqInfo.GetCacheDataReqCond cond = request.ToObject<GetCacheDataReqInfo>().body.cond;
            string name = cond.version == 0 ? cond.datatype : cond.datatype + "_" + cond.version;
            JObject caches = data["caches"] as JObject;
            JToken cache = caches == null ? null : caches[name];
            GetCacheDataRespInfo reply = new GetCacheDataRespInfo();
            reply.body = cache ?? new JArray();
            return reply;
        }
    }
}
