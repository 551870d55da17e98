/*
 * Caches data fetched from the center server under string keys. Each Get method returns the cached
 * entry or, on first use, calls the matching Refresh or Init method; that method builds a request,
 * sends it through Load and stores a successful reply with Keep. A failed load stores nothing, so
 * the next Get tries again. Load counts every attempt and every failure; GetCacheState and IsValid
 * report from those counters, and InitNetWork resets them. The machine list and the active alarm
 * list live in their own fields, outside the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Selrevan.Client.Common.Log;
using Selrevan.Client.IFramework;
using Selrevan.Client.InfrastructureEntity;
using Selrevan.Client.InfrastructureEntity.Protocol;
using Selrevan.Client.Plugins.UserManage.Entity;
using MachineEntity = Selrevan.Client.InfrastructureEntity.Entity.MachineEntity;

namespace Selrevan.Client.Framework
{
    /// <summary>
    /// 全局缓存服务: each kind is loaded with a request to the center server and kept. The kinds the
    /// program reads are typed; those only plug-ins read are kept as the server's reply.
    /// </summary>
    public class GlobalDataService : IGlobalDataService
    {
        /// <summary>
        /// Passed to every Send as its timeout.
        /// </summary>
        private const int RequestTimeout = 10000;
        /// <summary>
        /// Each of these names is used both as the cache key and as the datatype sent to the
        /// server.
        /// </summary>
        private const string EventLinkNode = "EventLinkNode";
        private const string EventLink = "EventLink";
        private const string CustomEventList = "CustomEventList";
        private const string EventBlockList = "EventBlockList";
        private const string DownAccessFailRecord = "DownAccessFailRecord";
        private const string CancelAccessFailRecord = "CancelAccessFailRecord";

        private readonly ISelrevanContainer container;
        /// <summary>
        /// Keyed by data kind, or kind_version for versioned groups; this dictionary is also the
        /// lock for the load counters.
        /// </summary>
        private readonly Dictionary<string, object> caches = new Dictionary<string, object>();
        private readonly ObservableCollection<IEventInfo> activeAlarmList = new ObservableCollection<IEventInfo>();
        private List<MachineEntity> machineList = new List<MachineEntity>();
        private INetworkService network;
        /// <summary>
        /// Counts since the last InitNetWork, guarded by the caches lock.
        /// </summary>
        private int loadCount;
        private int failCount;
        /// <summary>
        /// Starts true, so IsValid depends only on the load counters until SetStat(false) is
        /// called.
        /// </summary>
        private bool stat = true;
        private bool forceUpdateSwitch;

        public GlobalDataService(ISelrevanContainer container)
        {
            this.container = container;
        }

        /// <summary>
        /// Takes the network service from the container and starts a new round of loads for GetCacheState.
        /// </summary>
        public void InitNetWork()
        {
            // Kept in a field so Load need not ask the container each time; before InitNetWork
            // runs, Load asks the container itself.
            network = container.GetService(typeof(INetworkService)) as INetworkService;
            lock (caches)
            {
                // Reset under the same lock that Load counts under.
                loadCount = 0;
                failCount = 0;
            }
        }

        public object GetGlobalData(GlobalDataEnum dataType)
        {
            // The dictionary kinds all map to the DIC_ITEM key, so they share one cached reply and
            // one load.
            return Get(KeyOf(dataType), () => RefreshGlobalData(dataType));
        }

        public object GetGlobalDataGroup(GlobalDataEnum dataType, int versionType)
        {
            // Example: a kind X with version 2 is cached as "X_2", apart from the plain "X" entry.
            return Get(dataType + "_" + versionType, () => RefreshGlobalDataGroup(dataType, versionType));
        }

        public object GetGlobalDataEventLinkNode()
        {
            return Get(EventLinkNode, RefreshGlobalDataEventLinkNode);
        }

        public object GetGlobalDataEventLink()
        {
            return Get(EventLink, RefreshGlobalDataEventLink);
        }

        public object GetGlobalCustomEventList()
        {
            return Get(CustomEventList, initCustomEventList);
        }

        public void RefreshGlobalData(GlobalDataEnum dataType)
        {
            switch (dataType)
            {
                case GlobalDataEnum.FUNCTION_RESOURCE:
                    GetFuncResourceReqInfo funcRequest = new GetFuncResourceReqInfo();
                    Credentials credentials = container.GetService(typeof(Credentials)) as Credentials;
                    // The request carries the logged-in user's Id; without a Credentials service
                    // the uid stays null.
                    funcRequest.body.cond.uid = credentials == null ? null : credentials.Id;
                    // For this kind dataType.ToString() equals KeyOf(dataType), so GetGlobalData
                    // finds the stored reply.
                    Keep(dataType.ToString(), Load<GetFuncResourceReqInfo, GetFuncResourceRespInfo>(funcRequest));
                    break;
                case GlobalDataEnum.DIC_ITEM:
                case GlobalDataEnum.Dictionary:
                case GlobalDataEnum.DictionaryList:
                    Keep(KeyOf(dataType), Load<GetDictionaryReqInfo, GetDictionaryRespInfo>(new GetDictionaryReqInfo()));
                    break;
                case GlobalDataEnum.GroupManageLists:
                    GetGroupRespInfo groups = Load<GetGroupReqInfo, GetGroupRespInfo>(new GetGroupReqInfo());
                    // Only the reply's body is cached, and StationTree casts it to
                    // List<GroupEntity>.
                    Keep(dataType.ToString(), groups == null ? null : groups.body);
                    break;
                default:
                    // Any other kind uses the generic cache request with version 0 and stores the
                    // whole reply.
                    LoadCacheData(dataType.ToString(), dataType.ToString(), 0);
                    break;
            }
        }

        public void RefreshGlobalDataGroup(GlobalDataEnum dataType, int versionType)
        {
            LoadCacheData(dataType + "_" + versionType, dataType.ToString(), versionType);
        }

        public void RefreshGlobalDataMachineList()
        {
            GetMachineListRespInfo response = Load<GetMachineListReqInfo, GetMachineListRespInfo>(new GetMachineListReqInfo());
            if (response != null)
            {
                // A failed load keeps the previous list.
                machineList = response.body.machines;
            }
        }

        public void RefreshGlobalDataEventLinkNode()
        {
            LoadCacheData(EventLinkNode, EventLinkNode, 0);
        }

        public void RefreshGlobalDataEventLink()
        {
            LoadCacheData(EventLink, EventLink, 0);
        }

        public void initCustomEventList()
        {
            LoadCacheData(CustomEventList, CustomEventList, 0);
        }

        public void InitEventBlockList()
        {
            LoadCacheData(EventBlockList, EventBlockList, 0);
        }

        public void InitDownAccessFailRecord()
        {
            LoadCacheData(DownAccessFailRecord, DownAccessFailRecord, 0);
        }

        public void InitCancelAccessFailRecord()
        {
            LoadCacheData(CancelAccessFailRecord, CancelAccessFailRecord, 0);
        }

        /// <summary>
        /// True when loads have run since InitNetWork and every one of them got its data.
        /// </summary>
        public bool GetCacheState()
        {
            lock (caches)
            {
                // Both counters are zero right after InitNetWork, which reads as not ready; one
                // failed load keeps the state false until the next InitNetWork.
                return loadCount > 0 && failCount == 0;
            }
        }

        public void SetStat(bool stat)
        {
            this.stat = stat;
        }

        public bool IsValid()
        {
            // Example: after SetStat(false) this is false even when every load succeeded.
            return stat && GetCacheState();
        }

        public IEnumerable<MachineEntity> GetGlobalDataMachineList()
        {
            return machineList;
        }

        public ObservableCollection<IEventInfo> GetActiveAlarmList()
        {
            return activeAlarmList;
        }

        public bool getFroceUpdataSwitch()
        {
            return forceUpdateSwitch;
        }

        public void setFroceUpdateSwitch(bool forceUpdate)
        {
            forceUpdateSwitch = forceUpdate;
        }

        /// <summary>
        /// Takes the CCTV play setting out of the container when the program closes its video.
        /// </summary>
        public void Cleanup_CCTV(ICCTVPlaySetting setting)
        {
            // Removes the service only when the given setting is the registered one, so an older
            // instance cannot remove a newer registration.
            if (setting != null && container.GetService(typeof(ICCTVPlaySetting)) == setting)
            {
                container.RemoveService(typeof(ICCTVPlaySetting));
            }
        }

        /// <summary>
        /// The one dictionary reply serves DIC_ITEM, Dictionary and DictionaryList alike.
        /// </summary>
        private static string KeyOf(GlobalDataEnum dataType)
        {
            return dataType == GlobalDataEnum.Dictionary || dataType == GlobalDataEnum.DictionaryList
                ? GlobalDataEnum.DIC_ITEM.ToString() : dataType.ToString();
        }

        private object Get(string key, Action load)
        {
            lock (caches)
            {
                // A key that is present means an earlier load succeeded, since Keep never stores
                // null.
                if (caches.ContainsKey(key))
                {
                    return caches[key];
                }
            }
            // The load runs outside the lock, so a slow server request does not hold the cache for
            // other readers.
            load();
            lock (caches)
            {
                object data;
                // The key is still absent after a failed load, so null is returned.
                caches.TryGetValue(key, out data);
                return data;
            }
        }

        private void Keep(string key, object data)
        {
            // Failed loads return null; ignoring it keeps any earlier good data in place.
            if (data == null)
            {
                return;
            }
            lock (caches)
            {
                caches[key] = data;
            }
        }

        private void LoadCacheData(string key, string dataType, int version)
        {
            GetCacheDataReqInfo request = new GetCacheDataReqInfo();
            // The server selects the data by datatype and version, while the local key may differ,
            // as with kind_version.
            request.body.cond.datatype = dataType;
            request.body.cond.version = version;
            Keep(key, Load<GetCacheDataReqInfo, GetCacheDataRespInfo>(request));
        }

        /// <summary>
        /// Sends the request and waits for its reply; a missing or failed reply counts against GetCacheState.
        /// </summary>
        private TResp Load<TReq, TResp>(TReq request) where TReq : ProtocolBase where TResp : ProtocolBase
        {
            TResp response = null;
            bool loaded = false;
            try
            {
                // Uses the container when InitNetWork has not run yet.
                INetworkService service = network ?? container.GetService(typeof(INetworkService)) as INetworkService;
                // Success needs a service, a successful send, a reply, and a success stat in the
                // reply's head.
                loaded = service != null
                    && service.Send<TReq, TResp>(request, ref response, RequestTimeout) == ClientSyncMessageStatCode.__ClientSyncMessageSuccess
                    && response != null && response.head.stat == (int)StatEnum.Success;
            }
            catch (Exception ex)
            {
                WinLog.WriteError(string.Format("{0}: {1}", request.head.fc, ex));
            }
            // Also counted when Send threw, so an exception counts as a failure for GetCacheState.
            lock (caches)
            {
                loadCount++;
                if (!loaded)
                {
                    failCount++;
                    // A request that threw therefore logs two lines: the exception, then this
                    // failure.
                    WinLog.WriteError(string.Format("{0} failed", request.head.fc));
                }
            }
            // Unsuccessful replies are never returned, so callers see either null or a successful
            // reply.
            return loaded ? response : null;
        }
    }
}
