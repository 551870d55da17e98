/*
 * Defines the requests that load the client's global data: function rights, the dictionary, the
 * group tree, the machine list and named caches, with the reply types kept here. Each request
 * constructor sets head.fc and plat2svr, and those with conditions also create body and cond.
 * Replies start with empty lists, except GetCacheDataRespInfo, whose untyped body stays null until
 * set.
 */
using System.Collections.Generic;
using Selrevan.Client.InfrastructureEntity.Entity;
using Selrevan.Client.Plugins.UserManage.Entity;

namespace Selrevan.Client.InfrastructureEntity.Protocol
{
    /// <summary>
    /// Function rights of a user (getfuncresource_req); the reply is GetFuncResourceRespInfo.
    /// </summary>
    public class GetFuncResourceReqInfo : ProtocolBase
    {
        public GetFuncResourceReqInfo()
        {
            head.fc = "getfuncresource_req";
            head.type = Protocol_Type.plat2svr;
            body = new GetFuncResourceReqBody();
            body.cond = new GetFuncResourceReqCond();
        }

        public GetFuncResourceReqBody body { get; set; }

        public class GetFuncResourceReqBody
        {
            public GetFuncResourceReqCond cond { get; set; }
        }

        public class GetFuncResourceReqCond
        {
            /// <summary>
            /// The user whose rights are asked for; it starts null on a new request.
            /// </summary>
            public string uid { get; set; }
        }
    }

    /// <summary>
    /// The dictionary (getdictionary_req); the reply is GetDictionaryRespInfo.
    /// </summary>
    public class GetDictionaryReqInfo : ProtocolBase
    {
        public GetDictionaryReqInfo()
        {
            head.fc = "getdictionary_req";
            head.type = Protocol_Type.plat2svr;
        }
    }

    /// <summary>
    /// The group tree (getgroup_req).
    /// </summary>
    public class GetGroupReqInfo : ProtocolBase
    {
        public GetGroupReqInfo()
        {
            head.fc = "getgroup_req";
            head.type = Protocol_Type.plat2svr;
        }
    }

    /// <summary>
    /// The group tree arrives as a flat list. Each GroupEntity names its parent through ParentID,
    /// with Level and Type alongside.
    /// </summary>
    public class GetGroupRespInfo : ProtocolBase
    {
        public GetGroupRespInfo()
        {
            body = new List<GroupEntity>();
        }

        public List<GroupEntity> body { get; set; }
    }

    /// <summary>
    /// Every machine the user may see (getmachinelist_req).
    /// </summary>
    public class GetMachineListReqInfo : ProtocolBase
    {
        public GetMachineListReqInfo()
        {
            head.fc = "getmachinelist_req";
            head.type = Protocol_Type.plat2svr;
        }
    }

    /// <summary>
    /// This reply uses MachineEntity, the element type of
    /// IGlobalDataService.GetGlobalDataMachineList, so its rows need no conversion to match that
    /// list.
    /// </summary>
    public class GetMachineListRespInfo : ProtocolBase
    {
        public GetMachineListRespInfo()
        {
            body = new GetMachineListRespBody();
            // Set here because GetMachineListRespBody has no constructor of its own, so a body
            // created elsewhere starts with machines null.
            body.machines = new List<MachineEntity>();
        }

        public GetMachineListRespBody body { get; set; }

        public class GetMachineListRespBody
        {
            public List<MachineEntity> machines { get; set; }
        }
    }

    /// <summary>
    /// A cache that only plug-ins read, by name (getcachedata_req); the client keeps the reply as it comes.
    /// </summary>
    public class GetCacheDataReqInfo : ProtocolBase
    {
        public GetCacheDataReqInfo()
        {
            head.fc = "getcachedata_req";
            head.type = Protocol_Type.plat2svr;
            body = new GetCacheDataReqBody();
            body.cond = new GetCacheDataReqCond();
        }

        public GetCacheDataReqBody body { get; set; }

        public class GetCacheDataReqBody
        {
            public GetCacheDataReqCond cond { get; set; }
        }

        public class GetCacheDataReqCond
        {
            /// <summary>
            /// Names which cache is requested. Both fields start unset, datatype as null and
            /// version as 0.
            /// </summary>
            public string datatype { get; set; }

            public int version { get; set; }
        }
    }

    public class GetCacheDataRespInfo : ProtocolBase
    {
        /// <summary>
        /// Typed as object, so the body is not tied to one shape. Readers must cast or convert it
        /// themselves, and it is null on a new instance.
        /// </summary>
        public object body { get; set; }
    }
}
