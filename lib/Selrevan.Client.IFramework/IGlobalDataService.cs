using System.Collections.Generic;
using System.Collections.ObjectModel;
using Selrevan.Client.InfrastructureEntity.Entity;

namespace Selrevan.Client.IFramework
{
    /// <summary>
    /// Caches the data the client loads from the center server.
    /// </summary>
    public interface IGlobalDataService
    {
        void InitNetWork();

        object GetGlobalData(GlobalDataEnum dataType);

        object GetGlobalDataGroup(GlobalDataEnum dataType, int versionType);

        object GetGlobalDataEventLinkNode();

        object GetGlobalDataEventLink();

        object GetGlobalCustomEventList();

        void RefreshGlobalData(GlobalDataEnum dataType);

        void RefreshGlobalDataGroup(GlobalDataEnum dataType, int versionType);

        void RefreshGlobalDataMachineList();

        void RefreshGlobalDataEventLinkNode();

        void RefreshGlobalDataEventLink();

        void InitEventBlockList();

        void InitDownAccessFailRecord();

        void InitCancelAccessFailRecord();

        void initCustomEventList();

        /// <summary>
        /// Whether the start-up loads succeeded.
        /// </summary>
        bool GetCacheState();

        void SetStat(bool stat);

        bool IsValid();

        IEnumerable<MachineEntity> GetGlobalDataMachineList();

        /// <summary>
        /// The active alarms; the same instance on every call.
        /// </summary>
        ObservableCollection<IEventInfo> GetActiveAlarmList();

        bool getFroceUpdataSwitch();

        void setFroceUpdateSwitch(bool value);

        void Cleanup_CCTV(ICCTVPlaySetting setting);
    }
}
