namespace Selrevan.Client.IFramework
{
    /// <summary>
    /// Connection state of the platform (ISelrevanContainer.State).
    /// </summary>
    public enum PlatStatus
    {
        Disconnected = 0,
        Connected = 1
    }

    /// <summary>
    /// How the operator logs in.
    /// </summary>
    public enum LoginMode
    {
        NormalMode = 0,
        AuthCodeMode = 1,
        CardMode = 2
    }

    /// <summary>
    /// The kinds of data kept by IGlobalDataService.
    /// </summary>
    public enum GlobalDataEnum
    {
        DIC_ITEM = 0,
        INFO_SERVICE = 1,
        NORMAL_CACHE = 2,
        LOCAL_CACHE = 3,
        ALC_CACHE = 4,
        IGNORE_URL = 5,
        SYSTEM_PARAM = 6,
        FUNCTION_RESOURCE = 7,
        DEVICEGROUP_DATA = 8,
        Dictionary = 9,
        DictionaryList = 10,
        GroupManageLists = 11,
        ALL_SCADA_DEVICE = 12
    }

    /// <summary>
    /// Result of a synchronous INetworkService.Send.
    /// </summary>
    public enum ClientSyncMessageStatCode
    {
        __ClientSyncMessageSuccess = 0,
        __ClientSyncMessageTimeout = 1,
        __ClientSyncMessageDisconnected = 2
    }

    /// <summary>
    /// Status a server reply carries in head.stat.
    /// </summary>
    public enum ServerMessageStatCode
    {
        Success = 0,
        Failed = 1,
        Timeout = 2,
        Unauthorized = 3
    }

    /// <summary>
    /// Outcome of an operation shown in the operation log.
    /// </summary>
    public enum NotifyMessageStatus
    {
        Success = 0,
        Error = 1
    }

    /// <summary>
    /// Life-cycle state of a plug-in.
    /// </summary>
    public enum PluginStatus
    {
        UnLoaded = 0,
        Loaded = 1,
        Shown = 2,
        Hidden = 3
    }
}
