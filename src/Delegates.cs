using Selrevan.Client.IFramework;
using Selrevan.Client.InfrastructureEntity.Protocol;

namespace Selrevan.Client.Plat
{
    /// <summary>
    /// Adds an operation record to the operation log (run on the grid's dispatcher).
    /// </summary>
    public delegate void DispatcherOperaListDelegate(IOperateInfo info);

    /// <summary>
    /// Adds a pushed event to the event list (run on the grid's dispatcher).
    /// </summary>
    public delegate void DispatcherEventListDelegate(StatNotifyRespInfo.StatNotifyRespBody info);

    /// <summary>
    /// Adds an alarm to the active alarm list (run on the grid's dispatcher).
    /// </summary>
    public delegate void DispatcherActiveAlarmListDelegate(IEventInfo info);

    /// <summary>
    /// Refreshes the active alarm count shown on the alarm tab.
    /// </summary>
    public delegate void DispatcherActiveAlarmCountDelegate();

    /// <summary>
    /// Shows a message for a while (isSuccess tells a success from a failure).
    /// </summary>
    public delegate void ShowTipMsgEventHandler(string msg, bool isSuccess);

    /// <summary>
    /// Shows a message until the next message (or an empty one) replaces it.
    /// </summary>
    public delegate void ShowJustTipMsgEventHandler(string msg);
}
